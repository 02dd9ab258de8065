/*
 * Loads rainfall events for the selected histogram from a semicolon-separated file and draws each
 * event above a rainfall threshold as a coloured cell on the map. Loading runs on the UI thread
 * when the window loads and fills the selected histogram's event list, which drawing then reads.
 * Drawing runs in a BackgroundWorker while a progress dialog is shown. Each cell is created on the
 * UI thread through the Dispatcher. Colour is bound to the legend and the event's rainfall, and
 * stacking order to built-up status and position in the histogram.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.IO;
using System.ComponentModel;
using System.Globalization;
using MahApps.Metro.Controls.Dialogs;
using DotSpatial.Projections;
using Microsoft.Maps.MapControl.WPF;

namespace ValneMex
{
    public partial class Kaart
    {
        private ViewModel ViewModel;
        /// <summary>
        /// Set in HistogramTekenen before the worker starts; the worker reports progress through it
        /// and the completion handler closes it.
        /// </summary>
        private ProgressDialogController VoortgangsDialoog;
        public Kaart()
        {
            this.InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel = this.DataContext as ViewModel;
            this.Title = "VALNEMEX V" + this.ViewModel.Instellingen.VersieNummer + " [PRE-RELEASE] - " + this.ViewModel.RadarInstellingen.HistogramSelectie.Code+ " histogram";
            // Loading must come first, because drawing only walks the events already in
            // HistogramVakken.
            HistogramVakkenLaden();
            HistogramTekenen();
        }

        //Alle vakken uit iedere gemeente laden.
        private void HistogramVakkenLaden()
        {
            // If the histogram file is missing, no events are added and drawing has nothing to
            // show.
            string RadarDatabaseBestand = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "histogram", ViewModel.RadarInstellingen.HistogramSelectie.Code + ".dat");
            if (System.IO.File.Exists(RadarDatabaseBestand))
            {
                // Index counts only the lines that match a municipality cell, so events are
                // numbered 0, 1, 2 and so on in file order, without gaps.
                int Index = 0;
                using (System.IO.StreamReader RadarDatabaseBestandsinhoud = new System.IO.StreamReader(RadarDatabaseBestand))
                {
                    while (!RadarDatabaseBestandsinhoud.EndOfStream)
                    {
                        string Lijn = RadarDatabaseBestandsinhoud.ReadLine();
                        // The expected line layout is date;x;y;rainfall. A line with fewer than
                        // four fields, such as a blank line, is skipped.
                        string[] Velden = Lijn.Split(';');
                        if (Velden.Length < 4)
                        {
                            continue;
                        }
                        double Neerslag = 0;
                        // Commas become dots so both decimal separators parse under the invariant
                        // culture. A failed parse leaves Neerslag at 0.
                        Double.TryParse(Velden[3].Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out Neerslag);
                        DateTime Datum = new DateTime();
                        // A failed parse leaves Datum at DateTime.MinValue; failed X or Y parses
                        // below leave 0.
                        DateTime.TryParseExact(Velden[0], "yyyyMMddHHmm", null, System.Globalization.DateTimeStyles.None, out Datum);
                        double X = 0;
                        double.TryParse(Velden[1], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out X);
                        double Y = 0;
                        double.TryParse(Velden[2], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out Y);
                        // Finds the first municipality that owns a cell with these indices,
                        // searching every municipality's cells for each line. Lines whose cell
                        // belongs to no municipality are dropped.
                        Gemeente Gemeente = ViewModel.Gemeenten.Where(Parameter => Parameter.RadarVakken.Where(SubParameter => SubParameter.X.Equals(X) && SubParameter.Y.Equals(Y)).FirstOrDefault() != null).FirstOrDefault();
                        if (Gemeente != null)
                        {
                            RadarVak Vak = Gemeente.RadarVakken.Where(Parameter => Parameter.X.Equals(X) && Parameter.Y.Equals(Y)).FirstOrDefault();
                            HistogramGebeurtenis HistogramGebeurtenis = new HistogramGebeurtenis {
                                Index = Index,
                                Vak = Vak,
                                Datum = Datum,
                                Neerslag = Neerslag,
                            };
                            // Appends to the selected histogram's list without clearing it first.
                            ViewModel.RadarInstellingen.HistogramSelectie.HistogramVakken.Add(HistogramGebeurtenis);
                            Index = Index + 1;
                        }
                    }
                }
            }
        }

        private async void HistogramTekenen()
        {
            // The dialog is awaited before the worker starts, so VoortgangsDialoog is set before
            // RadarVakkenTekenen uses it.
            VoortgangsDialoog = await this.ShowProgressMessage("RADARGEGEVENS TEKENEN", "Bezig met het tekenen van radargegevens.", MessageDialogStyle.Affirmative);
            BackgroundWorker VakkenTekener = new BackgroundWorker
            {
                WorkerReportsProgress = true,
            };
            VakkenTekener.DoWork += RadarVakkenTekenen;
            VakkenTekener.RunWorkerCompleted += RadarVakkenTekenenCompleet;
            VakkenTekener.RunWorkerAsync();
        }

        private void RadarVakkenTekenenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // BackgroundWorker raises this on the UI thread when it was started from there. The
            // close call is not awaited.
            VoortgangsDialoog.CloseAsync();
        }

        /// <summary>
        /// Runs on the worker thread; only the progress update and the Dispatcher calls reach the
        /// UI.
        /// </summary>
        private void RadarVakkenTekenen(object sender, DoWorkEventArgs e)
        {
            //Projecties.
            ProjectionInfo StartProjectie = new ProjectionInfo();
            StartProjectie = KnownCoordinateSystems.Geographic.World.WGS1984;
            ProjectionInfo EindProjectie = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

            int Teller = 0;
            // Only events with rainfall strictly above NeerslagFilter are drawn.
            foreach (HistogramGebeurtenis Gebeurtenis in ViewModel.RadarInstellingen.HistogramSelectie.HistogramVakken.Where(Parameter => Parameter.Neerslag > ViewModel.RadarInstellingen.NeerslagFilter))
            {
                // The counter covers only the filtered events, but the divisor is all events. With
                // 200 events of which 50 pass, the last value set is 49/200 = 0.245.
                VoortgangsDialoog.SetProgress((double)Teller / (double)ViewModel.RadarInstellingen.HistogramSelectie.HistogramVakken.Count);

                //We moeten wel in de UI thread blijven.
                this.Dispatcher.Invoke(() =>
                {
                    //Het correcte veld gaan berekenen.
                    double RadarVakX = (Gebeurtenis.Vak.X * -1) - 3650.5;
                    // Same grid-to-stereographic mapping as the municipality map: corners at half
                    // a cell either side of the centre, then reprojected to longitude and
                    // latitude.
                    double RadarVakY = Gebeurtenis.Vak.Y + 0.5;
                    double A = RadarVakX - 0.5;
                    double B = RadarVakY - 0.5;
                    double C = RadarVakX - 0.5;
                    double D = RadarVakY + 0.5;
                    double E = RadarVakX + 0.5;
                    double F = RadarVakY + 0.5;
                    double G = RadarVakX + 0.5;
                    double H = RadarVakY - 0.5;
                    double[] RadarVakKoordinaatA = { B, A };
                    double[] RadarVakKoordinaatB = { D, C };
                    double[] RadarVakKoordinaatC = { F, E };
                    double[] RadarVakKoordinaatD = { H, G };
                    Reproject.ReprojectPoints(RadarVakKoordinaatA, new double[1], EindProjectie, StartProjectie, 0, 1);
                    Reproject.ReprojectPoints(RadarVakKoordinaatB, new double[1], EindProjectie, StartProjectie, 0, 1);
                    Reproject.ReprojectPoints(RadarVakKoordinaatC, new double[1], EindProjectie, StartProjectie, 0, 1);
                    Reproject.ReprojectPoints(RadarVakKoordinaatD, new double[1], EindProjectie, StartProjectie, 0, 1);

                    //Nu gaan we het  RadarVakrecht tekenen.
                    LocationCollection Locaties = new LocationCollection();
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatA[0], Latitude = RadarVakKoordinaatA[1] });
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatB[0], Latitude = RadarVakKoordinaatB[1] });
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatC[0], Latitude = RadarVakKoordinaatC[1] });
                    Locaties.Add(new Microsoft.Maps.MapControl.WPF.Location { Longitude = RadarVakKoordinaatD[0], Latitude = RadarVakKoordinaatD[1] });
                    // Finds the histogram that contains this event; its list supplies the count
                    // and position used for stacking.
                    Histogram Histogram = ViewModel.RadarInstellingen.Histogrammen.Where(Parameter => Parameter.HistogramVakken.Contains(Gebeurtenis)).FirstOrDefault();

                    //Het filter  toevoegen om de sterkste neerslag te zien.
                    MapPolygonExtended RadarVak = new MapPolygonExtended {
                        Locations = Locaties,
                    };
                    if (Gebeurtenis.Vak.Bebouwd)
                    {
                        // With N events at position i, built-up cells get 2N - i, ranging from N +
                        // 1 to 2N, and other cells get N - i, ranging from 1 to N. Built-up cells
                        // therefore always stack above the rest, and earlier events above later
                        // ones. For N = 100 and i = 10, that is 190 against 90.
                        Panel.SetZIndex(RadarVak, Histogram.HistogramVakken.Count * 2 - Histogram.HistogramVakken.IndexOf(Gebeurtenis));
                    }
                    else
                    {
                        Panel.SetZIndex(RadarVak, Histogram.HistogramVakken.Count - Histogram.HistogramVakken.IndexOf(Gebeurtenis));
                    }
                    // The converter receives the legend first and the rainfall second, and
                    // recomputes the fill whenever either changes.
                    MultiBinding RadarVakKleurBinding = new MultiBinding {
                        Converter = new HistogramKleurConverter(),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    };
                    // Has no Source, so the path resolves against the polygon's inherited
                    // DataContext.
                    RadarVakKleurBinding.Bindings.Add(new Binding {
                        Path = new PropertyPath("RadarInstellingen.OverzichtLegenda"),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    });
                    RadarVakKleurBinding.Bindings.Add(new Binding {
                        Source = Gebeurtenis,
                        Path = new PropertyPath("Neerslag")
                    });
                    RadarVak.SetBinding(MapPolygonExtended.FillProperty, RadarVakKleurBinding);
                    RadarLaag.Children.Add(RadarVak);
                });
                Teller = Teller + 1;
            }
        }

        public async Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            this.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // The false argument makes the dialog non-cancelable, so it stays open until the
            // completion handler closes it.
            ProgressDialogController Controller = await this.ShowProgressAsync(title, message, false, this.MetroDialogOptions);
            return Controller;
        }
    }
}
