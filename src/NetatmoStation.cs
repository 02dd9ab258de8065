/*
 * Holds one Netatmo station: its identity, coordinates, rain readings, a rain total, bounds for 5
 * to 180 minute windows, and a distance. Many properties raise PropertyChanged so that bound views
 * update. The coordinates are kept as strings, and setting either one re-parses both with the
 * invariant culture and rebuilds Location. The totals, bounds and distance are only stored here,
 * and nothing in this class computes them.
 */
using System;
using System.Globalization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Maps.MapControl.WPF;

namespace ValneMex
{
    //Deze klasse bevat de station gegevens zoals deze in Netatmo zijn opgeslagen samen met de berekende 5, 15, 30, 60, 120 en 180 minuten begrenzing waarden.
    public class NetatmoStation : INotifyPropertyChanged
    {
        /// <summary>
        /// Downloaden raises PropertyChanged, so a control bound to it follows every change.
        /// </summary>
        private bool _downloaden;
        public bool Downloaden { get { return _downloaden; } set { _downloaden = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Downloaden")); } }
        public int Nummer { get; set; }
        public string ID { get; set; }
        public string Module { get; set; }
        //De breedtegraad van het station.
        private string _breedtegraad = string.Empty;
        /// <summary>
        /// The new latitude pairs with the stored longitude, and text that fails to parse becomes
        /// 0, so "52.1" with an empty longitude gives Location (52.1, 0); "52,1" reads as 521
        /// because NumberStyles.Any allows thousands separators.
        /// </summary>
        public string Breedtegraad { get { return _breedtegraad; } set { _breedtegraad = value; double lat = 0, lon = 0; Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out lat); Double.TryParse(_lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lon); _location = new Location { Latitude = lat, Longitude = lon }; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Breedtegraad")); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Location")); } }
        //De lengtegraad van het station.
        private string _lengtegraad = string.Empty;
        /// <summary>
        /// This mirrors Breedtegraad: the new longitude pairs with the latitude string already
        /// stored.
        /// </summary>
        public string Lengtegraad { get { return _lengtegraad; } set { _lengtegraad = value; double lat = 0, lon = 0; Double.TryParse(_breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lat); Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out lon); _location = new Location { Latitude = lat, Longitude = lon }; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Lengtegraad")); PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Location")); } }
        //De locatie van het station.
        private Location _location = new Location();
        /// <summary>
        /// Assigning Location directly leaves both coordinate strings unchanged, so they can
        /// disagree until either string is set again.
        /// </summary>
        public Location Location { get { return _location; } set { _location = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Location")); } }
        //De hoeveelheid neerslag.
        private double _neerslag;
        /// <summary>
        /// This total is shown as the label in the station's chart window.
        /// </summary>
        public double Neerslag { get { return _neerslag; } set { _neerslag = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Neerslag")); } }
        //5 minuten begrenzing.
        private double _m5;
        /// <summary>
        /// M5 through M180 all follow one pattern: each is a stored value that raises
        /// PropertyChanged under its own name.
        /// </summary>
        public double M5 { get { return _m5; } set { _m5 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("M5")); } }
        //15 minuten begrenzing.
        private double _m15;
        public double M15 { get { return _m15; } set { _m15 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("M15")); } }
        //30 minuten begrenzing.
        private double _m30;
        public double M30 { get { return _m30; } set { _m30 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("M30")); } }
        //60 minuten begrenzing.
        private double _m60;
        public double M60 { get { return _m60; } set { _m60 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("M60")); } }
        //120 minuten begrenzing.
        private double _m120;
        public double M120 { get { return _m120; } set { _m120 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("M120")); } }
        //180 minuten begrenzing.
        private double _m180;
        public double M180 { get { return _m180; } set { _m180 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("M180")); } }
        /// <summary>
        /// BeginDatum, EindDatum and Tijdstap are plain ints and raise no change notification.
        /// </summary>
        public int BeginDatum { get; set; }
        public int EindDatum { get; set; }
        public int Tijdstap { get; set; }
        /// <summary>
        /// The order matters, because the chart window places each reading by its position and
        /// draws grid lines after every 36th and 288th reading.
        /// </summary>
        private ObservableCollection<RegenmeterWaarde> _bronWaarden = new ObservableCollection<RegenmeterWaarde>();
        /// <summary>
        /// Replacing the collection raises BronWaarden, while adding items raises only the
        /// collection's own CollectionChanged.
        /// </summary>
        public ObservableCollection<RegenmeterWaarde> BronWaarden { get { return _bronWaarden; } set { _bronWaarden = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("BronWaarden")); } }
        //De afstand tot het meetpunt.
        public double Afstand { get; set; }
        //Dit event wordt afgevuurd telkens wanneer er een property in de instantie van de klasse de waarde veranderd.
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
