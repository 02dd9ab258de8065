using System;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maps.MapControl.WPF;

namespace ValneMex
{
    //Deze klasse bevat de radar gebeurtenissen die gebruikt worden bij het berekenen van de statistische interval.
    public class RadarGebeurtenis : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        private bool _verwijderen;
        public bool Verwijderen { get { return _verwijderen; } set { _verwijderen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Verwijderen")); } }
        //De begindatum van de gebeurtenis.
        public DateTime DatumBegin { get; set; }
        //De einddatum van de gebeurtenis.
        public DateTime DatumEind { get; set; }
        //De hoeveelheid neerslag van de gebeurtenis.
        public double Neerslag { get; set; }
        //De duur van de gebeurtenis.
        public double Duur { get; set; }
        //De breedtegraad van de locatie.
        private string _breedtegraad = string.Empty;
        /// <summary>
        /// Setting the latitude rebuilds Location from both coordinate strings with the invariant
        /// culture, so a decimal point is expected. Text that does not parse, including an empty
        /// string, becomes 0. Both Breedtegraad and Location are announced.
        /// </summary>
        public string Breedtegraad { get { return _breedtegraad; } set { _breedtegraad = value; double lat = 0, lon = 0; Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out lat); Double.TryParse(_lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lon); _location = new Location { Latitude = lat, Longitude = lon }; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Breedtegraad")); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Location")); } }
        //De lengtegraad van de locatie.
        private string _lengtegraad = string.Empty;
        /// <summary>
        /// Mirrors the Breedtegraad setter. The stored latitude text is re-read, so a Location
        /// assigned directly is replaced here.
        /// </summary>
        public string Lengtegraad { get { return _lengtegraad; } set { _lengtegraad = value; double lat = 0, lon = 0; Double.TryParse(_breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lat); Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out lon); _location = new Location { Latitude = lat, Longitude = lon }; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lengtegraad")); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Location")); } }
        //De locatie van de gebeurtenis.
        private Location _location = new Location();
        /// <summary>
        /// Assigning Location directly leaves Breedtegraad and Lengtegraad unchanged, so the
        /// strings and the map point can differ.
        /// </summary>
        public Location Location { get { return _location; } set { _location = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Location")); } }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
