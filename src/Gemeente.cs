using DotSpatial.Projections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Maps.MapControl.WPF;

namespace ValneMex
{
    //Deze klasse bevat de gemeente informatie.
    public class Gemeente : INotifyPropertyChanged
    {
        //De Omschrijving van de gemeente zoals deze door het CBS wordt gebruikt.
        public string Omschrijving { get; set; }
        //De CBS code van de gemeente.
        public string CBS { get; set; }
        //De breedtegraad van het centrum van de gemeente.
        public double Breedtegraad { get; set; }
        //De lengtegraad van het centrum van de gemeente.
        public double Lengtegraad { get; set; }
        //Actief op de kaart.
        private bool _actief;
        /// <summary>
        /// Raises PropertyChanged so the map can react. Getekend has no notification.
        /// </summary>
        public bool Actief { get { return _actief; } set { _actief = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Actief")); } }
        //Geeft aan of de gemeente al op de kaart is getekend.
        public bool Getekend { get; set; }
        //De collectie met radarvakken.
        private ObservableCollection<RadarVak> _radarVakken = new ObservableCollection<RadarVak>();
        /// <summary>
        /// Replacing the collection is announced. Changes inside it raise the collection's own
        /// events.
        /// </summary>
        public ObservableCollection<RadarVak> RadarVakken { get { return _radarVakken; } set { _radarVakken = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RadarVakken")); } }
        private int _bebouwd;
        /// <summary>
        /// Integer count with change notification, like Onbebouwd below.
        /// </summary>
        public int Bebouwd { get { return _bebouwd; } set { _bebouwd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Bebouwd")); } }
        private int _onbebouwd;
        public int Onbebouwd { get { return _onbebouwd; } set { _onbebouwd = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Onbebouwd")); } }

        //Dit event wordt afgevuurd telkens wanneer er een property in de instantie van de klasse de waarde veranderd.
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
