/*
 * Shows rain data on a map as a 25 by 25 grid of square cells centred on a given location, with a
 * border, a grey mask and a time slider. The constructor projects the location into a polar
 * stereographic grid, derives the grid's four corners and sizes the slider. WindowLoaded fits the
 * map to those corners, builds the mask, opens a progress dialog and starts a BackgroundWorker.
 * RadarVakkenLaden downloads one text file per cell and month, expands it into 5-minute amounts
 * plus six rolling sums, and stores one RadarVak per cell. When the worker completes, RadarTekenen
 * draws one polygon per cell and binds its fill and tooltip to Filter, Tijdstip and Legenda, so
 * later changes to those properties re-run the converters without drawing again.
 */
namespace ValneMex
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using MahApps.Metro.Controls;
    using MahApps.Metro.Controls.Dialogs;
    using Microsoft.Maps.MapControl.WPF;
    using DotSpatial.Projections;

    /// <summary>
    /// Radar to display rain sums and animated rain radar images
    /// </summary>
    public partial class Radar : INotifyPropertyChanged
    {
        /// <summary>
        /// Filter to apply to radar data
        /// </summary>
        public int Filter
        {
            get
            {
                return this._filter;
            }

            set
            {
                // The value is stored before PropertyChanged is raised, so bindings that read
                // Filter in response see the new value. The event is raised even when the value
                // has not changed, and each raise re-runs the fill and tooltip converters of every
                // cell polygon.
                this._filter = value;
                // Before RadarTekenen has created its bindings there may be no subscribers, and
                // then the event is null; the check skips the raise in that case.
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Filter"));
                }
            }
        }

        /// <summary>
        /// Time to display to data
        /// </summary>
        public int Tijdstip
        {
            get
            {
                return this._tijdstip;
            }

            set
            {
                // Tijdstip is an index into each cell's per-step lists: 0 is the first 5-minute
                // step at or after DatumBegin. TijdstipAanpassen turns it back into a clock time.
                this._tijdstip = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Tijdstip"));
                }
            }
        }

        /// <summary>
        /// Class to describe legend including rain amounts corresponding to color values
        /// </summary>
        public Legenda Legenda
        {
            get
            {
                return this._legenda;
            }

            set
            {
                // Legenda feeds only the fill binding of each cell; the tooltip binding does not
                // include it. FilterAanpassen switches it between two legends taken from the view
                // model.
                this._legenda = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Legenda"));
                }
            }
        }

        /// <summary>
        /// Event if one of the public properties is changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Describes radar resolution in minutes per image
        /// </summary>
        private double RadarStap = 5;

        /// <summary>
        /// List of all radar pieces
        /// </summary>
        private List<RadarVak> RadarVakken = new List<RadarVak>();

        /// <summary>
        /// Location of the 4 corners of the radar
        /// </summary>
        private List<Location> Hoeken = new List<Location>();

        /// <summary>
        /// Outer border of the radar
        /// </summary>
        private LocationCollection Rand = new LocationCollection();

        /// <summary>
        /// Mask (rectangle minus radar) used for the outer border
        /// </summary>
        private LocationCollection Masker = new LocationCollection();

        /// <summary>
        /// Nummer of radar pieces used, should be uneven due to centering
        /// </summary>
        private int Raster = 25;

        /// <summary>
        /// Filter to apply to radar data
        /// </summary>
        private int _filter = 1;

        /// <summary>
        /// Time to display to data
        /// </summary>
        private int _tijdstip;

        /// <summary>
        /// Class to describe legend including rain amounts corresponding to color values
        /// </summary>
        private Legenda _legenda = new Legenda();

        /// <summary>
        /// Location where picture needs to be centered
        /// </summary>
        private Location Locatie;

        /// <summary>
        /// Start time radar
        /// </summary>
        private DateTime DatumBegin;

        /// <summary>
        /// End time radar
        /// </summary>
        private DateTime DatumEind;

        /// <summary>
        /// Progress dialog
        /// </summary>
        private ProgressDialogController VoortgangsDialoog;

        /// <summary>
        /// Initializes a new instance of the <see cref="Radar"/> class.
        /// </summary>
        /// <param name="Locatie">Lat/Lon where the radar should be centered</param>
        /// <param name="DatumBegin">Start date radar</param>
        /// <param name="DatumEind">End date radar</param>
        public Radar(Location Locatie, DateTime DatumBegin, DateTime DatumEind)
        {
            // InitializeComponent must run first because the code below sets TijdstipSlider and
            // RadarTijd, which exist only after the XAML is loaded.
            this.InitializeComponent();
            this.Locatie = Locatie;
            this.DatumBegin = DatumBegin;
            this.DatumEind = DatumEind;

            // With a null location no corners are computed and Hoeken and Rand stay empty.
            // RadarVakkenLaden then loads no cells either.
            if (Locatie != null)
            {
                // Calculate Stereographic x- and y-coordinates
                ProjectionInfo WGS84 = new ProjectionInfo();
                WGS84 = KnownCoordinateSystems.Geographic.World.WGS1984;
                // This is a north-polar stereographic projection with true scale at 60°N. The axes
                // a and b are given in kilometres, so projected x and y are in km and one grid
                // cell is 1 km square. RadarTekenen and RadarVakkenLaden build the same string,
                // and all three must match so that the border, the cells and the downloaded grid
                // line up.
                ProjectionInfo RADAR = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
                double[] point = new double[2];
                point[0] = Locatie.Longitude;
                point[1] = Locatie.Latitude;
                // ReprojectPoints overwrites the array in place. Afterwards point[0] and point[1]
                // hold the stereographic x and y of the location in km instead of longitude and
                // latitude.
                Reproject.ReprojectPoints(point, new double[1], WGS84, RADAR, 0, 1);

                // The maximum slider value is the number of 5-minute steps minus one, which is the
                // last valid list index. For example, a one-day range gives 1440 / 5 = 288 steps,
                // so the maximum is 287.
                this.TijdstipSlider.Maximum = ((this.DatumEind - this.DatumBegin).TotalMinutes / this.RadarStap) - 1;

                // Corners (Northwest)
                double[] Hoek1 = new double[2];
                // Half width is (25 - 1) / 2 = 12 in integer division. Columns run from floor(x) -
                // 12 to floor(x) + 12, and their cell centres lie at column + 0.5. So the west
                // edge is floor(x) - 12; for x = 120.7 that is 108.
                Hoek1[0] = (int)Math.Floor(point[0]) - (((this.Raster - 1) / 2) - 0);
                // Row index r = floor(|y + 3650|), the same index RadarVakkenLaden loops over.
                // Rows r - 12 to r + 12 have centres at -row - 3650.5, so the north edge is -(r -
                // 12) - 3650. For y = -4100.3, r = 450 and the north edge is -4088.
                Hoek1[1] = (((int)Math.Floor(Math.Abs(point[1] + 3650)) - (((this.Raster - 1) / 2) + 0)) * -1) - 3650;
                // Converting back overwrites the array with longitude in [0] and latitude in [1],
                // which is why the Location below reads them in that order.
                Reproject.ReprojectPoints(Hoek1, new double[1], RADAR, WGS84, 0, 1);
            
                // Corners (Northeast)
                double[] Hoek2 = new double[2];
                // The east edge is floor(x) + 13 rather than + 12, because the easternmost cell
                // spans column floor(x) + 12 to floor(x) + 13. For x = 120.7 the edge is 133, so
                // the width is 25 cells.
                Hoek2[0] = (int)Math.Floor(point[0]) + (((this.Raster - 1) / 2) + 1);
                Hoek2[1] = (((int)Math.Floor(Math.Abs(point[1] + 3650)) - (((this.Raster - 1) / 2) + 0)) * -1) - 3650;
                Reproject.ReprojectPoints(Hoek2, new double[1], RADAR, WGS84, 0, 1);
            
                // Corners (Southwest)
                double[] Hoek3 = new double[2];
                Hoek3[0] = (int)Math.Floor(point[0]) - (((this.Raster - 1) / 2) - 0);
                // The south edge is -(r + 13) - 3650 because the southernmost row r + 12 reaches
                // 0.5 km below its centre. For r = 450 this gives -4113, 25 km south of the north
                // edge at -4088.
                Hoek3[1] = (((int)Math.Floor(Math.Abs(point[1] + 3650)) + (((this.Raster - 1) / 2) + 1)) * -1) - 3650;
                Reproject.ReprojectPoints(Hoek3, new double[1], RADAR, WGS84, 0, 1);
            
                // Corners (Southeast)
                double[] Hoek4 = new double[2];
                Hoek4[0] = (int)Math.Floor(point[0]) + (((this.Raster - 1) / 2) + 1);
                Hoek4[1] = (((int)Math.Floor(Math.Abs(point[1] + 3650)) + (((this.Raster - 1) / 2) + 1)) * -1) - 3650;
                Reproject.ReprojectPoints(Hoek4, new double[1], RADAR, WGS84, 0, 1);
            
                // The corners are stored as NW, NE, SE, SW, which is a walk around the rectangle.
                // WindowLoaded reads them by index in this order when it builds the mask.
                this.Hoeken.Add(new Location { Longitude = Hoek1[0], Latitude = Hoek1[1] });
                this.Hoeken.Add(new Location { Longitude = Hoek2[0], Latitude = Hoek2[1] });
                this.Hoeken.Add(new Location { Longitude = Hoek4[0], Latitude = Hoek4[1] });
                this.Hoeken.Add(new Location { Longitude = Hoek3[0], Latitude = Hoek3[1] });
                // Rand uses the same four corners as Hoeken and repeats the first one at the end,
                // so the MapPolyline drawn from it is closed.
                this.Rand.Add(new Location { Longitude = Hoek1[0], Latitude = Hoek1[1] });
                this.Rand.Add(new Location { Longitude = Hoek2[0], Latitude = Hoek2[1] });
                this.Rand.Add(new Location { Longitude = Hoek4[0], Latitude = Hoek4[1] });
                this.Rand.Add(new Location { Longitude = Hoek3[0], Latitude = Hoek3[1] });
                this.Rand.Add(new Location { Longitude = Hoek1[0], Latitude = Hoek1[1] });
            }

            // The label shows the start time until the slider moves; after that TijdstipAanpassen
            // rewrites it.
            this.RadarTijd.Content = this.DatumBegin.ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// Round down to the nearest minute
        /// </summary>
        /// <param name="date"><see cref="DateTime"/> to round down</param>
        /// <param name="span"><see cref="TimeSpan"/> round down to</param>
        /// <returns>Date rounded down</returns>
        private DateTime DateTimeFloor(DateTime date, TimeSpan span)
        {
            // Integer division of the ticks drops the remainder, rounding down to a multiple of
            // span. For example, 10:07:30 with a 5-minute span becomes 10:05:00. The new DateTime
            // is built from ticks alone, so its Kind is Unspecified whatever the input's Kind was.
            return new DateTime(date.Ticks / span.Ticks * span.Ticks);
        }

        /// <summary>
        /// Draw radar image
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void RadarTekenen(object sender, EventArgs e)
        {
            // Calculate Lat/Lon
            ProjectionInfo WGS84 = new ProjectionInfo();
            WGS84 = KnownCoordinateSystems.Geographic.World.WGS1984;
            ProjectionInfo RADAR = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

            // Clearing the layer first means each call replaces everything drawn before instead of
            // stacking a second copy.
            this.RadarLaag.Children.Clear();

            // Draw outer border line by line
            MapPolyline MapRand = new MapPolyline
            {
                Locations = this.Rand,
                Stroke = Brushes.Black,
                StrokeThickness = 2
            };
            // Children added later are drawn over earlier ones. The order border, mask, cells
            // therefore puts the cell polygons on top.
            this.RadarLaag.Children.Add(MapRand);

            // Maks the stuff outside the outer border to emphasize the radar data
            MapPolygon MapGrijs = new MapPolygon
            {
                Locations = this.Masker,
                Fill = Brushes.Black,
                Opacity = 0.25
            };
            // Masker is filled in WindowLoaded. This method runs only after the worker started
            // there has completed, so the mask points are in place by the time it is drawn.
            this.RadarLaag.Children.Add(MapGrijs);

            // Iterate all loaded polygons
            foreach (RadarVak RadarVak in this.RadarVakken)
            {
                // Calculate center of the radar square
                double Breedtegraad = RadarVak.Breedtegraad;
                // The centre values are stereographic x and y in km, as stored by
                // RadarVakkenLaden, not degrees. That is why they are offset by ±0.5 here and
                // reprojected below.
                double Lengtegraad = RadarVak.Lengtegraad;

                // Calculate square nodes
                double XMin = Lengtegraad - 0.5;
                // An offset of ±0.5 km around the centre gives the 1 km cell. The primed variables
                // repeat the same values so that each corner has its own pair.
                double YMin = Breedtegraad - 0.5;
                double XMin_ = Lengtegraad - 0.5;
                double YMax_ = Breedtegraad + 0.5;
                double XMax = Lengtegraad + 0.5;
                double YMax = Breedtegraad + 0.5;
                double XMax_ = Lengtegraad + 0.5;
                double YMin_ = Breedtegraad - 0.5;
                double[] Hoek1 = new double[2];
                double[] Hoek2 = new double[2];
                double[] Hoek3 = new double[2];
                double[] Hoek4 = new double[2];
                // The corners go (XMin,YMin), (XMax,YMin), (XMax,YMax), (XMin,YMax), which walks
                // around the square, so the polygon does not cross itself.
                Hoek1[0] = XMin;
                Hoek1[1] = YMin;
                Hoek2[0] = XMax;
                Hoek2[1] = YMin_;
                Hoek3[0] = XMax_;
                Hoek3[1] = YMax;
                Hoek4[0] = XMin_;
                Hoek4[1] = YMax_;

                // Transform square nodes
                Reproject.ReprojectPoints(Hoek1, new double[1], RADAR, WGS84, 0, 1);
                Reproject.ReprojectPoints(Hoek2, new double[1], RADAR, WGS84, 0, 1);
                Reproject.ReprojectPoints(Hoek3, new double[1], RADAR, WGS84, 0, 1);
                Reproject.ReprojectPoints(Hoek4, new double[1], RADAR, WGS84, 0, 1);

                // Create location collection for the radar square
                LocationCollection LokatieVlak = new LocationCollection();
                LokatieVlak.Add(new Location { Longitude = Hoek1[0], Latitude = Hoek1[1] });
                LokatieVlak.Add(new Location { Longitude = Hoek2[0], Latitude = Hoek2[1] });
                LokatieVlak.Add(new Location { Longitude = Hoek3[0], Latitude = Hoek3[1] });
                LokatieVlak.Add(new Location { Longitude = Hoek4[0], Latitude = Hoek4[1] });

                // Create radar square
                MapPolygonExtended MapVak = new MapPolygonExtended
                {
                    Locations = LokatieVlak,
                    Opacity = 0.75,
                    StrokeThickness = 1,
                    Stroke = Brushes.LightGray
                };

                // Color polygon dynamically based on rain amounts and filter settings
                MultiBinding KleurBinding = new MultiBinding { Converter = new RadarKleurConverter(), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                // A MultiBinding passes its child values to the converter as an array in the order
                // they are added here. Index 0 is Filter, 1 is Tijdstip, 2 is Legenda and 3 is
                // Neerslagen, so reordering these lines changes what the converter reads. Because
                // Source is this window, which raises PropertyChanged for these three properties,
                // any change to them re-evaluates the fill.
                KleurBinding.Bindings.Add(new Binding { Source = this, Path = new PropertyPath("Filter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                KleurBinding.Bindings.Add(new Binding { Source = this, Path = new PropertyPath("Tijdstip"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                KleurBinding.Bindings.Add(new Binding { Source = this, Path = new PropertyPath("Legenda"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                KleurBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("Neerslagen") });
                // The rolling sums follow in order of window length, 10 to 1440 minutes, at
                // indices 4 to 9 of the converter's value array.
                KleurBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N10") });
                KleurBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N60") });
                KleurBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N180") });
                KleurBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N360") });
                KleurBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N720") });
                KleurBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N1440") });

                // Create tooltip dynamically showing rain amounts on user input
                MultiBinding ToolTipTekstBinding = new MultiBinding { Converter = new RadarToolTipConverter(), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                // This list has no Legenda entry, so Neerslagen is at index 2 and the sums are at
                // 3 to 8. Each is one lower than in the fill binding.
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = this, Path = new PropertyPath("Filter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = this, Path = new PropertyPath("Tijdstip"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("Neerslagen") });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N10") });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N60") });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N180") });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N360") });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N720") });
                ToolTipTekstBinding.Bindings.Add(new Binding { Source = RadarVak, Path = new PropertyPath("N1440") });

                // Add bindings
                BindingOperations.SetBinding(MapVak, MapPolygonExtended.FillProperty, KleurBinding);
                // Binding the tooltip to the same inputs makes its text follow the slider and the
                // filter tab without the polygon being rebuilt.
                BindingOperations.SetBinding(MapVak, FrameworkElement.ToolTipProperty, ToolTipTekstBinding);

                // Draw square
                this.RadarLaag.Children.Add(MapVak);
            }
        }

        /// <summary>
        /// Window is loaded, draw radar
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private async void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Show border
            LocationRect Randen = new LocationRect(this.Hoeken);
            // The map view is fitted to the rectangle that encloses the four corners before the
            // mask is built.
            this.RadarKaart.SetView(Randen);
            // The mask reads the map's bounding rectangle right after SetView, then walks it NW,
            // SW, SE, NE. It jumps to the radar corners SW, SE, NE, NW, SW and returns to the
            // outer NE, so one polygon describes the area between the map edge and the radar
            // border.
            this.Masker.Add(((Map)this.RadarKaart).BoundingRectangle.Northwest);
            this.Masker.Add(((Map)this.RadarKaart).BoundingRectangle.Southwest);
            this.Masker.Add(((Map)this.RadarKaart).BoundingRectangle.Southeast);
            this.Masker.Add(((Map)this.RadarKaart).BoundingRectangle.Northeast);
            this.Masker.Add(this.Hoeken[3]);
            this.Masker.Add(this.Hoeken[2]);
            this.Masker.Add(this.Hoeken[1]);
            this.Masker.Add(this.Hoeken[0]);
            this.Masker.Add(this.Hoeken[3]);
            this.Masker.Add(((Map)this.RadarKaart).BoundingRectangle.Northeast);

            // The dialog is awaited before the worker starts, so VoortgangsDialoog is assigned
            // before RadarVakkenLaden calls SetProgress on it.
            this.VoortgangsDialoog = await this.ShowProgressMessage("RADARGEGEVENS INLEZEN", "Bezig met het inlezen van radargegevens.", MessageDialogStyle.Affirmative);
            
            // Load radar data from servers
            BackgroundWorker worker = new BackgroundWorker
            {
                WorkerReportsProgress = false
            };
            // DoWork runs on a thread-pool thread. RunWorkerCompleted is raised on the UI thread
            // because RunWorkerAsync is called from it. RadarVakken is filled only by the worker
            // and read by RadarTekenen only after completion.
            worker.DoWork += this.RadarVakkenLaden;
            worker.RunWorkerCompleted += this.RadarVakkenLadenCompleet;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Load radar data
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void RadarVakkenLaden(object sender, DoWorkEventArgs e)
        {
            // With a null location the worker returns at once with no cells, and RadarTekenen
            // draws just the border and mask.
            if (this.Locatie != null)
            {
                // Chunks are split on the space character alone. Tabs or line breaks would stay
                // inside a chunk, and TryParse would then fail on it.
                char[] Spatie = { ' ' };

                // Center plot on the passed location
                ProjectionInfo WGS84 = new ProjectionInfo();
                WGS84 = KnownCoordinateSystems.Geographic.World.WGS1984;
                ProjectionInfo RADAR = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
                double[] point = new double[2];
                point[0] = this.Locatie.Longitude;
                point[1] = this.Locatie.Latitude;
                // The location is projected again with the same string as in the constructor, so
                // the loops below cover exactly the cells inside the border computed there.
                Reproject.ReprojectPoints(point, new double[1], WGS84, RADAR, 0, 1);

                // Iterate the columns
                int i = 0;
                // Both loops run from the centre index minus 12 to plus 12 inclusive, which is 25
                // values each and 625 cells in all. For y = -4100.3, rows 438 to 462 are visited,
                // matching the border's north edge of -4088 and south edge of -4113.
                for (int y = (int)Math.Floor(Math.Abs(point[1] + 3650)) - (((this.Raster - 1) / 2) - 0); y <= (Math.Floor(Math.Abs(point[1] + 3650)) + (((this.Raster - 1) / 2) + 0)); y++)
                {
                    // Iterate the rows
                    for (int x = (int)Math.Floor(point[0]) - (((this.Raster - 1) / 2) - 0); x <= (Math.Floor(point[0]) + (((this.Raster - 1) / 2) + 0)); x++)
                    {
                        // The fraction is the number of cells attempted so far out of 625. It
                        // never reaches 1 inside the loop because it is set before i is
                        // incremented.
                        this.VoortgangsDialoog.SetProgress((double)i / (this.Raster * this.Raster));

                        // Start date
                        DateTime Datum = this.DatumBegin;

                        // Read files
                        List<double> Neerslagen = new List<double>();
                        // The seven lists grow together, one entry per 5-minute step inside
                        // [DatumBegin, DatumEind). Index k in each list is the same step, and the
                        // Tijdstip slider indexes into them.
                        List<double> N10 = new List<double>();
                        List<double> N60 = new List<double>();
                        List<double> N180 = new List<double>();
                        List<double> N360 = new List<double>();
                        List<double> N720 = new List<double>();
                        List<double> N1440 = new List<double>();

                        // Current file name
                        string Bestandsnaam = y.ToString() + "_" + x.ToString();
                        string Bestand = string.Empty;

                        // Read data from server
                        try
                        {
                            using (WebClient Client = new WebClient())
                            {
                                // Each cell has one file per month, named row_column. The month
                                // has no leading zero because an int is concatenated, so row 450,
                                // column 120 in March gives .../3/450_120.txt. A failed request
                                // throws WebException, and the cell is skipped.
                                Bestand = Client.DownloadString("http://rainfall.example/radar25/" + this.DatumBegin.Year + "/" + this.DatumBegin.Month + "/" + Bestandsnaam + ".txt");
                            }

                            // Store location
                            double Breedtegraad = (y * -1) - 3650.5;
                            // The centre is stored in stereographic km: Breedtegraad = -y -
                            // 3650.5, so row 450 gives -4100.5, and Lengtegraad = x + 0.5.
                            // RadarTekenen reprojects these values.
                            double Lengtegraad = x + 0.5;

                            // Split text in a list
                            string[] BestandsChunks = Bestand.Split(Spatie, StringSplitOptions.RemoveEmptyEntries);

                            // Overall radar timer
                            Datum = new DateTime(this.DatumBegin.Year, this.DatumBegin.Month, 1);

                            // Current line in the file
                            int t = 0;

                            // While radar has data
                            while (Datum < this.DatumEind)
                            {
        
                                // If last day of the month, download data of next month and reset pointer
                                if (!Datum.AddMinutes(-this.RadarStap).Month.Equals(Datum.Month))
                                {
                                    // The condition is true exactly when Datum is 00:00 on the
                                    // 1st. Datum starts at the first of the start month and moves
                                    // in 5-minute steps, so it lands on that instant, and this
                                    // includes the very first pass. The file for Datum's month is
                                    // downloaded here, which replaces the one fetched above.
                                    using (WebClient client = new WebClient())
                                    {
                                        Bestand = client.DownloadString("http://rainfall.example/radar25/" + Datum.Year + "/" + Datum.Month + "/" + Bestandsnaam + ".txt");
                                    }

                                    BestandsChunks = Bestand.Split(Spatie, StringSplitOptions.RemoveEmptyEntries);
                                    // Each monthly file starts at 00:00 on the 1st, so the chunk
                                    // index starts again at 0. Chunks for steps before DatumBegin
                                    // are still read and counted, but nothing is stored for them.
                                    t = 0;
                                }

                                // If data missing, assume it has not been raining at all
                                double NeerslagCyklus = 0;
                                // Parsing uses the invariant culture, so the decimal separator is
                                // always '.' whatever the user's locale. A chunk that fails to
                                // parse leaves NeerslagCyklus at 0 and counts as one dry step. If
                                // the file has fewer chunks than steps up to DatumEind, indexing
                                // throws IndexOutOfRangeException, and the cell is dropped like a
                                // failed download.
                                double.TryParse(BestandsChunks[t], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out NeerslagCyklus);

                                // Negative means repeated data
                                if (NeerslagCyklus < 0)
                                {
                                    // If repeated data, add same data
                                    for (int m = 0; m < Math.Abs(NeerslagCyklus); m++)
                                    {
                                        // If period in between start and end of radar
                                        if (Datum >= this.DatumBegin && Datum < this.DatumEind)
                                        {
                                            // Rain amount
					                        Neerslagen.Add(0);

                                            // Rain from 10 minutes ago to now
                                            if (Neerslagen.Count > 288)
                                            {
                                                // A negative chunk -n stands for n steps, each
                                                // stored as 0 rain. For example, -3 adds three
                                                // zeros, moves Datum on 15 minutes and consumes a
                                                // single chunk. The sums use windows of 2, 12, 36,
                                                // 72, 144 and 288 steps, which at 5 minutes per step
                                                // are 10, 60, 180, 360, 720 and 1440 minutes. Adding
                                                // 0 means only the value leaving each full window is
                                                // subtracted.
                                                N1440.Add(N1440.LastOrDefault() - Neerslagen[Neerslagen.Count - 288 - 1]);
                                                N720.Add(N720.LastOrDefault() - Neerslagen[Neerslagen.Count - 144 - 1]);
                                                N360.Add(N360.LastOrDefault() - Neerslagen[Neerslagen.Count - 72 - 1]);
                                                N180.Add(N180.LastOrDefault() - Neerslagen[Neerslagen.Count - 36 - 1]);
                                                N60.Add(N60.LastOrDefault() - Neerslagen[Neerslagen.Count - 12 - 1]);
                                                N10.Add(N10.LastOrDefault() - Neerslagen[Neerslagen.Count - 2 - 1]);
                                            }
                                            else if (Neerslagen.Count > 144)
                                            {
                                                // With 145 to 288 amounts stored, the 1440-minute
                                                // window is not yet full, so nothing leaves it and
                                                // the added 0 leaves its sum unchanged.
                                                N1440.Add(N1440.LastOrDefault());
                                                N720.Add(N720.LastOrDefault() - Neerslagen[Neerslagen.Count - 144 - 1]);
                                                N360.Add(N360.LastOrDefault() - Neerslagen[Neerslagen.Count - 72 - 1]);
                                                N180.Add(N180.LastOrDefault() - Neerslagen[Neerslagen.Count - 36 - 1]);
                                                N60.Add(N60.LastOrDefault() - Neerslagen[Neerslagen.Count - 12 - 1]);
                                                N10.Add(N10.LastOrDefault() - Neerslagen[Neerslagen.Count - 2 - 1]);
                                            }
                                            else if (Neerslagen.Count > 72)
                                            {
                                                N1440.Add(N1440.LastOrDefault());
                                                N720.Add(N720.LastOrDefault());
                                                N360.Add(N360.LastOrDefault() - Neerslagen[Neerslagen.Count - 72 - 1]);
                                                N180.Add(N180.LastOrDefault() - Neerslagen[Neerslagen.Count - 36 - 1]);
                                                N60.Add(N60.LastOrDefault() - Neerslagen[Neerslagen.Count - 12 - 1]);
                                                N10.Add(N10.LastOrDefault() - Neerslagen[Neerslagen.Count - 2 - 1]);
                                            }
                                            else if (Neerslagen.Count > 36)
                                            {
                                                N1440.Add(N1440.LastOrDefault());
                                                N720.Add(N720.LastOrDefault());
                                                N360.Add(N360.LastOrDefault());
                                                N180.Add(N180.LastOrDefault() - Neerslagen[Neerslagen.Count - 36 - 1]);
                                                N60.Add(N60.LastOrDefault() - Neerslagen[Neerslagen.Count - 12 - 1]);
                                                N10.Add(N10.LastOrDefault() - Neerslagen[Neerslagen.Count - 2 - 1]);
                                            }
                                            else if (Neerslagen.Count > 12)
                                            {
                                                N1440.Add(N1440.LastOrDefault());
                                                N720.Add(N720.LastOrDefault());
                                                N360.Add(N360.LastOrDefault());
                                                N180.Add(N180.LastOrDefault());
                                                N60.Add(N60.LastOrDefault() - Neerslagen[Neerslagen.Count - 12 - 1]);
                                                N10.Add(N10.LastOrDefault() - Neerslagen[Neerslagen.Count - 2 - 1]);
                                            }
                                            else if (Neerslagen.Count > 2)
                                            {
                                                // With 3 to 12 amounts stored, only the 10-minute
                                                // window has filled up, so only its sum drops the
                                                // value that slides out.
                                                N1440.Add(N1440.LastOrDefault());
                                                N720.Add(N720.LastOrDefault());
                                                N360.Add(N360.LastOrDefault());
                                                N180.Add(N180.LastOrDefault());
                                                N60.Add(N60.LastOrDefault());
                                                N10.Add(N10.LastOrDefault() - Neerslagen[Neerslagen.Count - 2 - 1]);
                                            }
                                            else if (Neerslagen.Count.Equals(0))
                                            {
                                                // Start
                                                N1440.Add(0);
                                                N720.Add(0);
                                                N360.Add(0);
                                                N180.Add(0);
                                                N60.Add(0);
                                                N10.Add(0);
                                            }
                                            else
                                            {
                                                // 0<x<2
                                                N1440.Add(N1440.LastOrDefault());
                                                // This branch is reached when one or two amounts are
                                                // stored. LastOrDefault gives 0 on an empty list, so
                                                // after the first step every sum is 0, as the step
                                                // itself is dry.
                                                N720.Add(N720.LastOrDefault());
                                                N360.Add(N360.LastOrDefault());
                                                N180.Add(N180.LastOrDefault());
                                                N60.Add(N60.LastOrDefault());
                                                N10.Add(N10.LastOrDefault());
                                            }
                                        }

                                        // Go to next cycle
                                        Datum = Datum.AddMinutes(this.RadarStap);
                                    }
                                }
                                else
                                {
                                    // If none-repeated data, add data
                                    if (Datum >= this.DatumBegin && Datum < this.DatumEind)
                                    {
                                        // Rain amount
					                    Neerslagen.Add(NeerslagCyklus);
			
					                    // Rain from 10 minutes ago to now
                                        if (Neerslagen.Count > 288)
                                        {
                                            // Each sum is updated as previous + new amount -
                                            // amount leaving the window. With Count = n after the
                                            // Add, the window of w steps is indices n-w to n-1, so
                                            // index n-w-1 leaves. For N10 with amounts 1, 2, 3
                                            // this gives 1, 3, then 3 + 3 - 1 = 5.
                                            N1440.Add(N1440.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 288 - 1]);
                                            N720.Add(N720.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 144 - 1]);
                                            N360.Add(N360.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 72 - 1]);
                                            N180.Add(N180.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 36 - 1]);
                                            N60.Add(N60.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 12 - 1]);
                                            N10.Add(N10.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 2 - 1]);
                                        }
                                        else if (Neerslagen.Count > 144)
                                        {
                                            // With 145 to 288 amounts stored, the day window still
                                            // holds every stored amount, so N1440 only adds the
                                            // new one. The shorter windows are already full and
                                            // subtract as above.
                                            N1440.Add(N1440.LastOrDefault() + NeerslagCyklus);
                                            N720.Add(N720.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 144 - 1]);
                                            N360.Add(N360.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 72 - 1]);
                                            N180.Add(N180.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 36 - 1]);
                                            N60.Add(N60.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 12 - 1]);
                                            N10.Add(N10.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 2 - 1]);
                                        }
                                        else if (Neerslagen.Count > 72)
                                        {
                                            N1440.Add(N1440.LastOrDefault() + NeerslagCyklus);
                                            N720.Add(N720.LastOrDefault() + NeerslagCyklus);
                                            N360.Add(N360.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 72 - 1]);
                                            N180.Add(N180.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 36 - 1]);
                                            N60.Add(N60.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 12 - 1]);
                                            N10.Add(N10.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 2 - 1]);
                                        }
                                        else if (Neerslagen.Count > 36)
                                        {
                                            N1440.Add(N1440.LastOrDefault() + NeerslagCyklus);
                                            N720.Add(N720.LastOrDefault() + NeerslagCyklus);
                                            N360.Add(N360.LastOrDefault() + NeerslagCyklus);
                                            N180.Add(N180.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 36 - 1]);
                                            N60.Add(N60.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 12 - 1]);
                                            N10.Add(N10.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 2 - 1]);
                                        }
                                        else if (Neerslagen.Count > 12)
                                        {
                                            // With 13 to 36 amounts stored, only the 10- and
                                            // 60-minute windows are full. The other four sums keep
                                            // adding without subtracting.
                                            N1440.Add(N1440.LastOrDefault() + NeerslagCyklus);
                                            N720.Add(N720.LastOrDefault() + NeerslagCyklus);
                                            N360.Add(N360.LastOrDefault() + NeerslagCyklus);
                                            N180.Add(N180.LastOrDefault() + NeerslagCyklus);
                                            N60.Add(N60.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 12 - 1]);
                                            N10.Add(N10.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 2 - 1]);
                                        }
                                        else if (Neerslagen.Count > 2)
                                        {
                                            N1440.Add(N1440.LastOrDefault() + NeerslagCyklus);
                                            N720.Add(N720.LastOrDefault() + NeerslagCyklus);
                                            N360.Add(N360.LastOrDefault() + NeerslagCyklus);
                                            N180.Add(N180.LastOrDefault() + NeerslagCyklus);
                                            N60.Add(N60.LastOrDefault() + NeerslagCyklus);
                                            N10.Add(N10.LastOrDefault() + NeerslagCyklus - Neerslagen[Neerslagen.Count - 2 - 1]);
                                        }
                                        else if (Neerslagen.Count.Equals(0))
                                        {
                                            // Start
                                            N1440.Add(0);
                                            N720.Add(0);
                                            N360.Add(0);
                                            N180.Add(0);
                                            N60.Add(0);
                                            N10.Add(0);
                                        }
                                        else
                                        {
                                            // 0<x<2
                                            N1440.Add(N1440.LastOrDefault() + NeerslagCyklus);
                                            // This branch is reached when Count is 1 or 2.
                                            // LastOrDefault returns 0 on the empty lists at the
                                            // first step, so every first sum equals the first
                                            // amount, and at the second step every sum is the
                                            // total of both amounts.
                                            N720.Add(N720.LastOrDefault() + NeerslagCyklus);
                                            N360.Add(N360.LastOrDefault() + NeerslagCyklus);
                                            N180.Add(N180.LastOrDefault() + NeerslagCyklus);
                                            N60.Add(N60.LastOrDefault() + NeerslagCyklus);
                                            N10.Add(N10.LastOrDefault() + NeerslagCyklus);
                                        }
                                    }

                                    // Go to next cycle
                                    Datum = Datum.AddMinutes(this.RadarStap);
                                }

                                // Next line
                                t++;
                            }

                            // All available data of a plot
                            this.RadarVakken.Add(new RadarVak
                            {
                                   Breedtegraad = Breedtegraad,
                                   Lengtegraad = Lengtegraad,
                                   Neerslagen = Neerslagen,
                                   N10 = N10,
                                   N60 = N60,
                                   N180 = N180,
                                   N360 = N360,
                                   N720 = N720,
                                   N1440 = N1440
                            });
                        }
                        catch (WebException)
                        {
                        }
                        catch (IndexOutOfRangeException)
                        {
                        }

                        // i counts every cell attempted, including those dropped after a
                        // WebException or IndexOutOfRangeException, so the progress bar still
                        // moves across cells with no data.
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Radar is loaded
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void RadarVakkenLadenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // CloseAsync is not awaited, so drawing starts while the dialog is closing. e.Error is
            // not read, so if the worker stopped on any other exception the cells loaded up to
            // that point are still drawn.
            this.VoortgangsDialoog.CloseAsync();
            this.RadarTekenen(this, new EventArgs());
        }

        /// <summary>
        /// Create controller for Metro Dialog
        /// </summary>
        /// <param name="title">Dialog title</param>
        /// <param name="message">Dialog content</param>
        /// <param name="dialogStyle">Style</param>
        /// <returns>Dialog controller</returns>
        public async System.Threading.Tasks.Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            // MetroDialogOptions belongs to the window, so this color scheme also applies to any
            // later dialog shown with those options.
            this.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // The third argument, false, makes the progress dialog non-cancelable, so the user
            // cannot stop the download from it. The controller it returns is what RadarVakkenLaden
            // updates and RadarVakkenLadenCompleet closes.
            return await this.ShowProgressAsync(title, message, false, this.MetroDialogOptions);
        }

        /// <summary>
        /// Eat move event, do not move map
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void RadarDrag(object sender, MouseEventArgs e)
        {
            // Setting Handled marks this mouse-move event as processed, so handlers further along
            // its route that respect that flag do not pan the map.
            e.Handled = true;
        }

        /// <summary>
        /// Eat scroll event, do not zoom in on map
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void RadarScroll(object sender, MouseWheelEventArgs e)
        {
            // Marking the wheel event handled has the same effect for zooming. The view keeps the
            // extent fitted in WindowLoaded, which the mask corners were read from.
            e.Handled = true;
        }

        /// <summary>
        /// Eat zoom event
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void RadarZoom(object sender, MouseButtonEventArgs e)
        {
            // Marking the button event handled keeps a double click from changing the fitted view.
            e.Handled = true;
        }

        /// <summary>
        /// Show new time
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void TijdstipAanpassen(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The label reads the Tijdstip property rather than the event's new value. It
            // multiplies that index by 5 minutes from DatumBegin; for example, Tijdstip 12 shows
            // one hour after the start.
            this.RadarTijd.Content = this.DatumBegin.AddMinutes(5 * this.Tijdstip).ToString("yyyy-MM-dd HH:mm");
        }

        /// <summary>
        /// Apply filter
        /// </summary>
        /// <param name="sender">Object sending this message</param>
        /// <param name="e">Event arguments</param>
        private void FilterAanpassen(object sender, SelectionChangedEventArgs e)
        {
            // The selected tab index becomes the filter value passed to both converters. Setting
            // it raises PropertyChanged and recolours every cell.
            this.Filter = (sender as TabControl).SelectedIndex;

            // Tabs with index above 2 use the cumulative legend, and tabs 0 to 2 use the
            // time-series legend. Filter is assigned before Legenda, so the fill converters run
            // twice: first with the new filter and the previous legend, then with both new.
            if (this.Filter > 2)
            {
                this.Legenda = (this.DataContext as ViewModel).RadarInstellingen.CumulatiefLegenda;
            }
            else
            {
                this.Legenda = (this.DataContext as ViewModel).RadarInstellingen.TijdverloopLegenda;
            }
        }
    }
}
