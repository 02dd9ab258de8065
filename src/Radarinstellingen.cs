/*
 * Holds the bindable settings and data models for a radar grid view, with the shared settings
 * object in front. RadarInstellingen holds the time window, location strings, grid-cell selection,
 * filters, legends and a preset list of histogram durations. The smaller classes below are the
 * records those collections carry: histogram events, radar cells, gauge values, legend colours and
 * Bui records with a map position. Each property with a written-out setter stores the value and
 * then raises PropertyChanged with its own name, so WPF bindings refresh. Auto-properties raise
 * nothing, so bindings miss later changes to them. RadarKleur and Bui also rebuild derived values
 * whenever their source property is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Itenso.TimePeriod;
using System.Windows.Media;
using Microsoft.Maps.MapControl.WPF;
using System.Globalization;

namespace ValneMex
{
    #region Radarinstellingen

    public class RadarInstellingen : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by every written-out setter and by Update; each raise checks for null first, so
        /// with no subscriber nothing is invoked.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Both gauge collections are created empty in the constructor, so they are never null on a
        /// new instance; their setters raise nothing, so swapping in a new collection instance is
        /// not seen by bindings.
        /// </summary>
        public ObservableCollection<RegenmeterWaarde> RegenmeterWaardenBron { get; set; }
        public ObservableCollection<RegenmeterWaarde> RegenmeterWaarden { get; set; }
        /// <summary>
        /// Preset durations, in ascending minutes from 15 to 1440, with a Filter value each and an
        /// Overzicht flag that is false only for the 90 and 120 minute entries. Field initializers
        /// run before the constructor body, so this list already exists when the constructor
        /// indexes into it.
        /// </summary>
        private ObservableCollection<Histogram> _histogrammen = new ObservableCollection<Histogram> 
        { 
            new Histogram() { Code="15min", Omschrijving=string.Empty, Minuten=15, Filter=5, Overzicht=true },
            new Histogram() { Code="30min", Omschrijving=string.Empty, Minuten=30, Filter=10, Overzicht=true },
            new Histogram() { Code="60min", Omschrijving=string.Empty, Minuten=60, Filter=20, Overzicht=true },
            new Histogram() { Code="90min", Omschrijving=string.Empty, Minuten=90, Filter=20, Overzicht=false },
            new Histogram() { Code="120min", Omschrijving=string.Empty, Minuten=120, Filter=20, Overzicht=false },
            new Histogram() { Code="180min", Omschrijving=string.Empty, Minuten=180, Filter=20, Overzicht=true },
            new Histogram() { Code="06h", Omschrijving=string.Empty, Minuten=360, Filter=20, Overzicht=true },
            new Histogram() { Code="12h", Omschrijving=string.Empty, Minuten=720, Filter=30, Overzicht=true },
            new Histogram() { Code="24h", Omschrijving=string.Empty, Minuten=1440, Filter=30, Overzicht=true }
        };

        /// <summary>
        /// Replacing the whole list raises a change for Histogrammen only; HistogramSelectie is
        /// left alone and can still point at an entry of the previous list.
        /// </summary>
        public ObservableCollection<Histogram> Histogrammen 
        { 
            get
            {
                return _histogrammen;
            }
            set
            {
                _histogrammen = value;
                // The handler is invoked only when something is subscribed; the same guard is
                // repeated in every setter below.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Histogrammen"));
            }
        }

        /// <summary>
        /// Starts as an empty collection rather than null, so bindings and readers can enumerate it
        /// before anything is loaded.
        /// </summary>
        private ObservableCollection<HistogramGemeenteGebeurtenis> _histogramGebeurtenisOverzicht = new ObservableCollection<HistogramGemeenteGebeurtenis>();
        public ObservableCollection<HistogramGemeenteGebeurtenis> HistogramGebeurtenisOverzicht
        {
            get
            {
                return _histogramGebeurtenisOverzicht;
            }
            set
            {
                _histogramGebeurtenisOverzicht = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HistogramGebeurtenisOverzicht"));
            }
        }

        /// <summary>
        /// Creates the two gauge collections and picks the default histogram; no handler can be
        /// attached yet, so the notifications raised here reach nobody.
        /// </summary>
        public RadarInstellingen()
        {
            RegenmeterWaardenBron = new ObservableCollection<RegenmeterWaarde>();
            RegenmeterWaarden = new ObservableCollection<RegenmeterWaarde>();
            // Index 2 of the preset list is the 60-minute entry (Minuten 60, Filter 20);
            // reordering or shortening the initializer above changes which preset is selected or
            // makes this throw.
            HistogramSelectie = Histogrammen[2];
        }

        /// <summary>
        /// Holds a reference into Histogrammen, not a copy, so edits made through the selection
        /// show up in the list entry too.
        /// </summary>
        private Histogram _histogramSelectie;
        public Histogram HistogramSelectie
        {
            get
            {
                return _histogramSelectie;
            }
            set
            {
                _histogramSelectie = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HistogramSelectie"));
            }
        }
        
        /// <summary>
        /// Bebouwd and Onbebouwd both start true, so by default both flags are on.
        /// </summary>
        private bool _bebouwd = true;
        public bool Bebouwd
        {
            get
            {
                return _bebouwd;
            }
            set
            {
                _bebouwd = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Bebouwd"));
            }
        }
        private bool _onbebouwd = true;
        public bool Onbebouwd
        {
            get
            {
                return _onbebouwd;
            }
            set
            {
                _onbebouwd = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Onbebouwd"));
            }
        }
        /// <summary>
        /// The string properties in this class start as empty strings rather than null, so bindings
        /// show blank text until they are set.
        /// </summary>
        private string _gemeente = string.Empty;
        public string Gemeente
        {
            get 
            {
                return _gemeente;
            }
            set 
            {
                _gemeente = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Gemeente"));
            }
        }
        private string _locatie = string.Empty;
        public string Locatie
        {
            get 
            {
                return _locatie;
            }
            set 
            {
                _locatie = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Locatie"));
            }
        }
        private string _moduleNaam = string.Empty;
        public string ModuleNaam
        {
            get 
            {
                return _moduleNaam;
            }
            set 
            {
                _moduleNaam = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ModuleNaam"));
            }
        }
        private string _moduleType = string.Empty;
        public string ModuleType 
        {
            get 
            {
                return _moduleType;
            }
            set 
            {
                _moduleType = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ModuleType"));
            }
        }
        /// <summary>
        /// Evaluated once per instance when it is built: an instance created at 14:00 gets a begin
        /// of 14:00 the day before.
        /// </summary>
        private DateTime _datumBegin = DateTime.Now.AddDays(-1);
        public DateTime DatumBegin 
        {
            get 
            {
                return _datumBegin;
            }
            set 
            {
                _datumBegin = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DatumBegin"));
            }
        }
        /// <summary>
        /// Read after the begin field, with its own call to DateTime.Now, so the default window is
        /// at least one full day long.
        /// </summary>
        private DateTime _datumEind = DateTime.Now;
        public DateTime DatumEind 
        {
            get 
            {
                return _datumEind;
            }
            set 
            {
                _datumEind = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("DatumEind"));
            }
        }
        /// <summary>
        /// Kept as text with default "15"; nothing in this class parses or checks it.
        /// </summary>
        private string _raster = "15";
        public string Raster 
        {
            get 
            {
                return _raster;
            }
            set 
            {
                _raster = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Raster"));
            }
        }

        /// <summary>
        /// Unlike Bui, these coordinate strings are only stored; no Location is derived from them
        /// here.
        /// </summary>
        private string _breedtegraad = string.Empty;
        public string Breedtegraad
        {
            get
            {
                return _breedtegraad;
            }
            set
            {
                _breedtegraad = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Breedtegraad"));
            }
        }

        private string _lengtegraad = string.Empty;
        public string Lengtegraad
        {
            get
            {
                return _lengtegraad;
            }
            set
            {
                _lengtegraad = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Lengtegraad"));
            }
        }

        /// <summary>
        /// RDX, RDY, VakX and VakY are plain strings too, each starting empty, with no conversion
        /// between them.
        /// </summary>
        private string _rdX = string.Empty;
        public string RDX
        {
            get
            {
                return _rdX;
            }
            set
            {
                _rdX = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RDX"));
            }
        }

        private string _rdY = string.Empty;
        public string RDY
        {
            get
            {
                return _rdY;
            }
            set
            {
                _rdY = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RDY"));
            }
        }

        private string _vakX = string.Empty;
        public string VakX
        {
            get
            {
                return _vakX;
            }
            set
            {
                _vakX = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("VakX"));
            }
        }

        private string _vakY = string.Empty;
        public string VakY
        {
            get
            {
                return _vakY;
            }
            set
            {
                _vakY = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("VakY"));
            }
        }

        /// <summary>
        /// Hoeken and Masker are map LocationCollections that start empty; replacing one raises its
        /// own name, but adding points to the existing collection goes through the collection's own
        /// notifications instead.
        /// </summary>
        private LocationCollection _hoeken = new LocationCollection();
        public LocationCollection Hoeken
        {
            get
            {
                return _hoeken;
            }
            set
            {
                _hoeken = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Hoeken"));
            }
        }

        private LocationCollection _masker = new LocationCollection();
        public LocationCollection Masker
        {
            get
            {
                return _masker;
            }
            set
            {
                _masker = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Masker"));
            }
        }

        /// <summary>
        /// Starts empty; the RadarVak items it holds raise no change events of their own.
        /// </summary>
        private ObservableCollection<RadarVak> _radarVakken = new ObservableCollection<RadarVak>();
        public ObservableCollection<RadarVak> RadarVakken
        {
            get
            {
                return _radarVakken;
            }
            set
            {
                _radarVakken = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("RadarVakken"));
            }
        }

        /// <summary>
        /// SelectieX and SelectieY default to 0 and are not checked against the size of
        /// RadarVakken.
        /// </summary>
        private int _selectieX;
        public int SelectieX
        {
            get
            {
                return _selectieX;
            }
            set
            {
                _selectieX = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectieX"));
            }
        }
        private int _selectieY;
        public int SelectieY
        {
            get
            {
                return _selectieY;
            }
            set
            {
                _selectieY = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectieY"));
            }
        }

        /// <summary>
        /// A plain int with default 0; no range is enforced here.
        /// </summary>
        private int _tijdstip;
        public int Tijdstip
        {
            get
            {
                return _tijdstip;
            }
            set
            {
                _tijdstip = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Tijdstip"));
            }
        }
        /// <summary>
        /// Defaults to 0 and is independent of Histogram.Filter: choosing a new HistogramSelectie
        /// does not copy that entry's Filter into this property.
        /// </summary>
        private int _filter;
        public int Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Filter"));
            }
        }
        /// <summary>
        /// NeerslagFilter and AsSelectie default to 10 and ZoekFilter to 0; none of them is
        /// range-checked on set.
        /// </summary>
        private int _neerslagFilter = 10;
        public int NeerslagFilter
        {
            get
            {
                return _neerslagFilter;
            }
            set
            {
                _neerslagFilter = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("NeerslagFilter"));
            }
        }
        private int _zoekFilter;
        public int ZoekFilter
        {
            get
            {
                return _zoekFilter;
            }
            set
            {
                _zoekFilter = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("ZoekFilter"));
            }
        }
        private int _asSelectie = 10;
        public int AsSelectie
        {
            get
            {
                return _asSelectie;
            }
            set
            {
                _asSelectie = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("AsSelectie"));
            }
        }
        /// <summary>
        /// Each of the five Legenda properties starts with its own new instance, with an empty name
        /// and no colours.
        /// </summary>
        private Legenda _overzichtLegenda = new Legenda();
        public Legenda OverzichtLegenda
        {
            get
            {
                return _overzichtLegenda;
            }
            set
            {
                _overzichtLegenda = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("OverzichtLegenda"));
            }
        }
        private Legenda _tijdverloopLegenda = new Legenda();
        public Legenda TijdverloopLegenda
        {
            get
            {
                return _tijdverloopLegenda;
            }
            set
            {
                _tijdverloopLegenda = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("TijdverloopLegenda"));
            }
        }
        private Legenda _cumulatiefLegenda = new Legenda();
        public Legenda CumulatiefLegenda
        {
            get
            {
                return _cumulatiefLegenda;
            }
            set
            {
                _cumulatiefLegenda = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("CumulatiefLegenda"));
            }
        }
        private Legenda _legenda = new Legenda();
        public Legenda Legenda
        {
            get
            {
                return _legenda;
            }
            set
            {
                _legenda = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Legenda"));
            }
        }

        private Legenda _bedekkingLegenda = new Legenda();
        public Legenda BedekkingLegenda
        {
            get
            {
                return _bedekkingLegenda;
            }
            set
            {
                _bedekkingLegenda = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("BedekkingLegenda"));
            }
        }

        /// <summary>
        /// Defaults to false; setting it only stores the flag and notifies.
        /// </summary>
        private bool _slot = false;
        public bool Slot
        {
            get
            {
                return _slot;
            }
            set
            {
                _slot = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Slot"));
            }
        }

        /// <summary>
        /// Raises PropertyChanged for any name passed in, without checking that such a property
        /// exists. Code that changes a nested object or collection in place, bypassing a setter,
        /// can call this so bindings re-read that property; a null or empty name is passed straight
        /// through.
        /// </summary>
        public void Update(string Property)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(Property));
        }
    }
    #endregion

    #region Histogrammen

    /// <summary>
    /// Code, Omschrijving, Minuten, Filter and Overzicht are auto-properties, so changing them
    /// after binding does not notify; only the three collection properties raise changes.
    /// </summary>
    public class Histogram : INotifyPropertyChanged
    {
        public string Code { get; set; }
        public string Omschrijving { get; set; }
        public Double Minuten { get; set; }
        public int Filter { get; set; }
        public bool Overzicht { get; set; }

        /// <summary>
        /// Starts null, unlike the two collections below it, so code reading it must handle null
        /// until it is assigned.
        /// </summary>
        private ObservableCollection<HistogramGebeurtenis> _histogramOverzicht;
        public ObservableCollection<HistogramGebeurtenis> HistogramOverzicht
        {
            get
            {
                return _histogramOverzicht;
            }
            set
            {
                _histogramOverzicht = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HistogramOverzicht"));
            }
        }
        /// <summary>
        /// HistogramVakken and HistogramGemeenten start empty, so they can be enumerated without a
        /// null check.
        /// </summary>
        private ObservableCollection<HistogramGebeurtenis> _histogramVakken = new ObservableCollection<HistogramGebeurtenis>();
        public ObservableCollection<HistogramGebeurtenis> HistogramVakken
        {
            get
            {
                return _histogramVakken;
            }
            set
            {
                _histogramVakken = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HistogramVakken"));
            }
        }
        private ObservableCollection<HistogramGemeenteGebeurtenis> _histogramGemeenten = new ObservableCollection<HistogramGemeenteGebeurtenis>();
        public ObservableCollection<HistogramGemeenteGebeurtenis> HistogramGemeenten
        {
            get
            {
                return _histogramGemeenten;
            }
            set
            {
                _histogramGemeenten = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HistogramGemeenten"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One histogram entry tied to a radar cell; only Zichtbaar and Vak notify, while Index, Datum
    /// and Neerslag are plain auto-properties.
    /// </summary>
    public class HistogramGebeurtenis : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to true here, unlike the two event classes below, where it starts false.
        /// </summary>
        private bool _zichtbaar = true;
        public bool Zichtbaar
        {
            get
            {
                return _zichtbaar;
            }
            set
            {
                _zichtbaar = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Zichtbaar"));
            }
        }
        public int Index { get; set; }
        public DateTime Datum { get; set; }
        public double Neerslag { get; set; }

        /// <summary>
        /// Starts as a new, empty RadarVak whose lists and corner arrays are still null.
        /// </summary>
        private RadarVak _vak = new RadarVak();
        public RadarVak Vak
        {
            get
            {
                return _vak;
            }
            set
            {
                _vak = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Vak"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Per-CBS event summary; Zichtbaar is the only property that raises changes.
    /// </summary>
    public class HistogramGemeenteGebeurtenis : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to false, so a new event starts out marked not visible.
        /// </summary>
        private bool _zichtbaar = false;
        public bool Zichtbaar
        {
            get
            {
                return _zichtbaar;
            }
            set
            {
                _zichtbaar = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Zichtbaar"));
            }
        }
        public string CBS { get; set; }
        public string Gemeente { get; set; }
        public DateTime DatumBegin { get; set; }
        public DateTime DatumEind { get; set; }
        public int Duur { get; set; }
        /// <summary>
        /// Three groups of eleven nullable counts with the same suffixes 10 to 120, prefixed N, B
        /// and O; null stays distinct from 0, so a missing value is not read as zero.
        /// </summary>
        public int? N10 { get; set; }
        public int? N15 { get; set; }
        public int? N20 { get; set; }
        public int? N30 { get; set; }
        public int? N40 { get; set; }
        public int? N50 { get; set; }
        public int? N60 { get; set; }
        public int? N70 { get; set; }
        public int? N80 { get; set; }
        public int? N100 { get; set; }
        public int? N120 { get; set; }
        public int? B10 { get; set; }
        public int? B15 { get; set; }
        public int? B20 { get; set; }
        public int? B30 { get; set; }
        public int? B40 { get; set; }
        public int? B50 { get; set; }
        public int? B60 { get; set; }
        public int? B70 { get; set; }
        public int? B80 { get; set; }
        public int? B100 { get; set; }
        public int? B120 { get; set; }
        public int? O10 { get; set; }
        public int? O15 { get; set; }
        public int? O20 { get; set; }
        public int? O30 { get; set; }
        public int? O40 { get; set; }
        public int? O50 { get; set; }
        public int? O60 { get; set; }
        public int? O70 { get; set; }
        public int? O80 { get; set; }
        public int? O100 { get; set; }
        public int? O120 { get; set; }
        /// <summary>
        /// Here Bebouwd and Onbebouwd are counts, unlike the bool flags of the same names on
        /// RadarInstellingen and RadarVak.
        /// </summary>
        public int Bebouwd { get; set; }
        public int Onbebouwd { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Event summary over several Gemeente names; only Zichtbaar notifies.
    /// </summary>
    public class HistogramDatumGebeurtenis : INotifyPropertyChanged
    {
        /// <summary>
        /// Ensures ToolTip is empty and Gemeenten is an empty list instead of null on every new
        /// instance.
        /// </summary>
        public HistogramDatumGebeurtenis()
        {
            ToolTip = string.Empty;
            Gemeenten = new List<string>();
        }
        private bool _zichtbaar = false;
        public bool Zichtbaar
        {
            get
            {
                return _zichtbaar;
            }
            set
            {
                _zichtbaar = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Zichtbaar"));
            }
        }
        public DateTime DatumBegin { get; set; }
        public DateTime DatumEind { get; set; }
        public int Duur { get; set; }
        /// <summary>
        /// GemeentenAantal is a separate value and is not updated when items are added to or
        /// removed from Gemeenten.
        /// </summary>
        public List<string> Gemeenten { get; set; }
        public int GemeentenAantal { get; set; }
        /// <summary>
        /// Five plain int counts that default to 0, so unlike the nullable counts above, 0 and
        /// "missing" cannot be told apart.
        /// </summary>
        public int N40 { get; set; }
        public int N60 { get; set; }
        public int N80 { get; set; }
        public int N100 { get; set; }
        public int N120 { get; set; }
        public string ToolTip { get; set; }
        public int Bebouwd { get; set; }
        public int Onbebouwd { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    #endregion

    /// <summary>
    /// A plain data holder with no change notification, so bindings see only the values present
    /// when they first read it.
    /// </summary>
    public class RadarVak
    {
        /// <summary>
        /// Sets nothing, so every reference property, including the string fields, corner arrays
        /// and lists, is null until assigned.
        /// </summary>
        public RadarVak()
        {           
        }
        public double X { get; set; }
        public double Y { get; set; }
        public string XY { get; set; }
        public double Lengtegraad { get; set; }
        public double Breedtegraad { get; set; }
        public string Kern { get; set; }
        /// <summary>
        /// Four corner arrays, each null until set; nothing here fixes their length.
        /// </summary>
        public double[] NW { get; set; }
        public double[] SW { get; set; }
        public double[] SE { get; set; }
        public double[] NE { get; set; }
        /// <summary>
        /// Bebouwd and BebouwdString are stored separately and are not kept in step with each
        /// other.
        /// </summary>
        public bool Bebouwd { get; set; }
        public string BebouwdString { get; set; }
        public string Gemeente { get; set; }
        public string CBS { get; set; }

        /// <summary>
        /// All seven lists start null and nothing here requires them to have equal lengths.
        /// </summary>
        public List<double> Neerslagen { get; set; }
        public List<double> N10 { get; set; }
        public List<double> N60 { get; set; }
        public List<double> N180 { get; set; }
        public List<double> N360 { get; set; }
        public List<double> N720 { get; set; }
        public List<double> N1440 { get; set; }

    }

    /// <summary>
    /// Pairs a single DateTime with a TimeRange from Itenso.TimePeriod; the two are set
    /// independently and not kept consistent.
    /// </summary>
    public class RegenmeterWaarde
    {
        public DateTime Datum { get; set; }
        public TimeRange DatumRange { get; set; }
        public double Neerslag { get; set; }
    }

    #region legenda
    /// <summary>
    /// A named list of colour bands; Naam starts empty, Kleuren starts as an empty collection, and
    /// Default starts false.
    /// </summary>
    public class Legenda : INotifyPropertyChanged
    {
        public Legenda()
        {
        }
        private string _naam = string.Empty;
        public string Naam
        {
            get
            {
                return _naam;
            }
            set
            {
                _naam = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Naam"));
            }
        }

        /// <summary>
        /// Replacing the collection raises Kleuren, but adding or removing items relies on the
        /// collection's own notifications.
        /// </summary>
        private ObservableCollection<RadarKleur> _kleuren = new ObservableCollection<RadarKleur>();
        public ObservableCollection<RadarKleur> Kleuren
        {
            get
            {
                return _kleuren;
            }
            set
            {
                _kleuren = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Kleuren"));
            }
        }

        private bool _default = false;
        public bool Default
        {
            get
            {
                return _default;
            }
            set
            {
                _default = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Default"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// One legend band: a threshold string with a derived display string, and a colour with a
    /// derived brush.
    /// </summary>
    public class RadarKleur : INotifyPropertyChanged
    {
        public RadarKleur()
        {
        }

        private string _grenswaarde = string.Empty;
        /// <summary>
        /// Setting the threshold also rebuilds the display text and raises both names, so a binding
        /// to either refreshes.
        /// </summary>
        public string Grenswaarde 
        { 
            get
            {
                return _grenswaarde;
            }
            set
            {
                _grenswaarde = value;
                // Writes the backing field directly, so the GrenswaardeString setter is skipped.
                // For example "20" becomes ">20", and a null value becomes ">" because string
                // concatenation treats null as empty.
                _grenswaardeString = ">" + value;;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Grenswaarde"));
                    PropertyChanged(this, new PropertyChangedEventArgs("GrenswaardeString"));
                }
            }
        }

        private string _grenswaardeString = string.Empty;
        /// <summary>
        /// Can be set on its own without changing Grenswaarde, but the next Grenswaarde assignment
        /// overwrites it.
        /// </summary>
        public string GrenswaardeString
        {
            get
            {
                return _grenswaardeString;
            }
            set
            {
                _grenswaardeString = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("GrenswaardeString"));
            }
        }

        /// <summary>
        /// Setting Kleur is the only way LegendaKleur gets a brush inside this class; until then
        /// the brush stays null.
        /// </summary>
        private Color _kleur;
        public Color Kleur 
        { 
            get
            {
                return _kleur;
            }
            set
            {
                _kleur = value;
                // Builds a new brush on each assignment instead of recolouring the old one, so
                // anything holding the previous brush keeps the old colour.
                _legendaKleur = new SolidColorBrush(value);
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Kleur"));
                    PropertyChanged(this, new PropertyChangedEventArgs("LegendaKleur"));
                }
            }
        }

        private SolidColorBrush _legendaKleur;
        public SolidColorBrush LegendaKleur
        {
            get
            {
                return _legendaKleur;
            }
            // Assigning a brush here does not update Kleur, so the two can disagree if this setter
            // is used.
            set
            {
                _legendaKleur = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("LegendaKleur"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
    #endregion

    /// <summary>
    /// X and Y are plain auto-properties; only Neerslag raises a change.
    /// </summary>
    public class HistogramVak : INotifyPropertyChanged
    {
        public HistogramVak()
        {
        }

        public int X { get; set; }
        public int Y { get; set; }

        private double _neerslag;
        public double Neerslag
        {
            get
            {
                return _neerslag;
            }
            set
            {
                _neerslag = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Neerslag"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Only Gemeente is initialised, to an empty string; the other string properties start null.
    /// </summary>
    public class Bui : INotifyPropertyChanged
    {
        public Bui()
        {
            Gemeente = string.Empty;
        }

        public string Gemeente { get; set; }
        public string Locatie { get; set; }
        /// <summary>
        /// Datum is text here, separate from the DatumBegin and DatumEind DateTime values, and
        /// nothing keeps them in step.
        /// </summary>
        public string Datum { get; set; }
        public string ModuleNaam { get; set; }
        public string ModuleType { get; set; }
        public double Neerslag { get; set; }
        public int Duur { get; set; }
        public DateTime DatumBegin { get; set; }
        public DateTime DatumEind { get; set; }
        string _breedtegraad = string.Empty;
        /// <summary>
        /// Each coordinate setter reparses both strings and rebuilds Location, so the order in
        /// which latitude and longitude are set doesn't affect the final position.
        /// </summary>
        public string Breedtegraad
        {
            get
            {
                return _breedtegraad;
            }
            set
            {
                // Stored before parsing, so the rebuild below already uses the new value.
                _breedtegraad = value;
                // calculate location
                double lat = 0;
                double lon = 0;
                // TryParse leaves 0 when parsing fails, so a blank or unreadable coordinate gives
                // 0 instead of throwing. NumberStyles.Any with the invariant culture treats "," as
                // a thousands separator, so "52,1" parses as 521 while "52.1" parses as 52.1.
                double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out lat);
                // Reads the current longitude field; if it hasn't been set yet it is still empty,
                // parses as 0, and the location is (lat, 0) until Lengtegraad arrives.
                double.TryParse(_lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lon);
                // A new Location is assigned instead of changing the old one, so the Location
                // notification below makes bindings pick up the new object.
                _location = new Location() { Latitude = lat, Longitude = lon };
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Breedtegraad"));
                    PropertyChanged(this, new PropertyChangedEventArgs("Location"));
                }
            }
        }

        string _lengtegraad = string.Empty;
        public string Lengtegraad
        {
            get
            {
                return _lengtegraad;
            }
            set
            {
                // Mirrors the Breedtegraad setter, with the roles of the new value and the stored
                // field swapped.
                _lengtegraad = value;
                // calculate location
                double lat = 0;
                double lon = 0;
                // If the latitude is still empty it parses as 0, so the location is (0, lon) until
                // Breedtegraad is set.
                double.TryParse(_breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lat);
                double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out lon);
                _location = new Location() { Latitude = lat, Longitude = lon };
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Lengtegraad"));
                    PropertyChanged(this, new PropertyChangedEventArgs("Location"));
                }
            }
        }

        /// <summary>
        /// Starts as a default Location; assigning it directly does not update the two coordinate
        /// strings.
        /// </summary>
        Location _location = new Location();
        public Location Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Location"));
            }
        }
        /// <summary>
        /// A flag that is only stored and notified here; nothing in this class acts on it.
        /// </summary>
        private bool _verwijderen;
        public bool Verwijderen
        {
            get
            {
                return _verwijderen;
            }
            set
            {
                _verwijderen = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Verwijderen"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
