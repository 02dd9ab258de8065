/*
 * Draws the radar search layer on the map and reacts when loading of the radar cells finishes.
 * When loading completes, RadarVakkenLadenCompleet first handles any start-up argument or offline
 * state, then always calls RadarZoekenTekenen to rebuild the layer. RadarZoekenTekenen rebuilds
 * the layer from scratch on each call. Each cell's fill and tooltip are bound, so they update with
 * the search filter, time and legend without a redraw. The mouse handlers block map interaction
 * while RadarInstellingen.Slot is set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DotSpatial.Projections;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using RestSharp;
using RestSharp.Deserializers;
using Xceed.Wpf.Toolkit;
using System.IO;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Rebuilds RadarZoekLaag in a fixed order: the outline, then the translucent mask, then
        /// one square polygon per radar cell, then the centre and selection cells last so they sit
        /// above the pixels in the child order.
        /// </summary>
        private void RadarZoekenTekenen(object sender, EventArgs e)
        {
            // Project from Radar projectie to Lat/Lon:
            ProjectionInfo pStart = new ProjectionInfo();
            pStart = KnownCoordinateSystems.Geographic.World.WGS1984;
            // The ellipsoid axes are given in kilometres, so x and y in this stereographic
            // projection are kilometres as well.
            ProjectionInfo pRadar = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

            // Clearing first keeps repeated calls from stacking duplicate shapes.
            RadarZoekLaag.Children.Clear();

            MapPolyline Overzicht = new MapPolyline
            {
                Locations = ViewModel.RadarInstellingen.Hoeken,
                Stroke = Brushes.Black,
                StrokeThickness = 2
            };
            RadarZoekLaag.Children.Add(Overzicht);


            MapPolygon Masker = new MapPolygon
            {
                Locations = ViewModel.RadarInstellingen.Masker,
                Fill = Brushes.Black,
                Opacity = 0.25,
            };
            RadarZoekLaag.Children.Add(Masker);


            // Each cell's Breedtegraad and Lengtegraad are read as y and x in the radar
            // projection, not as degrees, since they are reprojected from pRadar below.
            foreach (RadarVak Vak in ViewModel.RadarInstellingen.RadarVakken)
            {
                // Cells that compare equal to a freshly constructed RadarVak are skipped and get
                // no polygon.
                if (!Vak.Equals(new RadarVak()))
                {
                    double y0 = Vak.Breedtegraad; // y
                    double x0 = Vak.Lengtegraad; // x

                    // Corners run counter-clockwise from bottom-left, ±0.5 around the centre,
                    // giving a 1 by 1 km cell. For example, a centre of x=10, y=-4000 gives
                    // (9.5,-4000.5), (10.5,-4000.5), (10.5,-3999.5), (9.5,-3999.5).
                    double dx = 0.5;
                    double x1 = x0 - dx;
                    double x2 = x0 + dx;
                    double x3 = x0 + dx;
                    double x4 = x0 - dx;

                    double dy = 0.5;
                    double y1 = y0 - dy;
                    double y2 = y0 - dy;
                    double y3 = y0 + dy;
                    double y4 = y0 + dy;

                    double[] p1 = new double[2];
                    double[] p2 = new double[2];
                    double[] p3 = new double[2];
                    double[] p4 = new double[2];

                    p1[0] = x1;
                    p1[1] = y1;

                    p2[0] = x2;
                    p2[1] = y2;

                    p3[0] = x3;
                    p3[1] = y3;

                    p4[0] = x4;
                    p4[1] = y4;

                    // Each call overwrites its two-element array in place with longitude at index
                    // 0 and latitude at index 1. The one-element array supplies the single z value
                    // the call needs.
                    Reproject.ReprojectPoints(p1, new double[1], pRadar, pStart, 0, 1);
                    Reproject.ReprojectPoints(p2, new double[1], pRadar, pStart, 0, 1);
                    Reproject.ReprojectPoints(p3, new double[1], pRadar, pStart, 0, 1);
                    Reproject.ReprojectPoints(p4, new double[1], pRadar, pStart, 0, 1);

                    // Location takes latitude and longitude separately, so index 1 goes to
                    // Latitude and index 0 to Longitude.
                    LocationCollection collection = new LocationCollection();
                    collection.Add(new Location { Longitude = p1[0], Latitude = p1[1] });
                    collection.Add(new Location { Longitude = p2[0], Latitude = p2[1] });
                    collection.Add(new Location { Longitude = p3[0], Latitude = p3[1] });
                    collection.Add(new Location { Longitude = p4[0], Latitude = p4[1] });

                    MapPolygonExtended Pixel = new MapPolygonExtended()
                    {
                        Locations = collection,
                        Opacity = 0.75,
                        StrokeThickness = 1,
                        Stroke = Brushes.LightGray,
                    };

                    // Values reach the converter in the order the bindings are added. Here that is
                    // filter, time, legend, the series, then N10 through N1440.
                    MultiBinding Fill = new MultiBinding()
                    {
                        Converter = new RadarKleurConverter(),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    // These bindings set no Source, so they resolve against the DataContext the
                    // polygon inherits on the layer. A change to the filter, time or legend
                    // therefore recolours every cell.
                    Fill.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.ZoekFilter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    Fill.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Tijdstip"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    Fill.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Legenda"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    // The per-cell bindings set Source to this cell, so each polygon tracks only
                    // its own values.
                    Fill.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("Neerslagen") });
                    Fill.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N10") });
                    Fill.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N60") });
                    Fill.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N180") });
                    Fill.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N360") });
                    Fill.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N720") });
                    Fill.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N1440") });

                    // Unlike Fill, this list has no Legenda, so every value after Tijdstip sits
                    // one position earlier than in Fill.
                    MultiBinding ToolTip = new MultiBinding()
                    {
                        Converter = new RadarToolTipConverter(),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    ToolTip.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.ZoekFilter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    ToolTip.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Tijdstip"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    ToolTip.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("Neerslagen") });
                    ToolTip.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N10") });
                    ToolTip.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N60") });
                    ToolTip.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N180") });
                    ToolTip.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N360") });
                    ToolTip.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N720") });
                    ToolTip.Bindings.Add(new Binding { Source = Vak, Path = new PropertyPath("N1440") });

                    // Both bindings are attached before the polygon is added to the layer.
                    BindingOperations.SetBinding(Pixel, MapPolygonExtended.FillProperty, Fill);
                    BindingOperations.SetBinding(Pixel, MapPolygonExtended.ToolTipProperty, ToolTip);
                    RadarZoekLaag.Children.Add(Pixel);
                }
            }


            MiddenVakTekenen();
            SelectieVakTekenen();
        }

        /// <summary>
        /// Runs when the background load of the radar cells finishes. It finishes the start-up or
        /// offline path, then redraws the cells with the new data.
        /// </summary>
        private void RadarVakkenLadenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress dialog's close is started but not awaited, so the code below runs
            // without waiting for it.
            VoortgangsDialoog.CloseAsync();

            // AppendText creates the log file if needed. The using block closes it after each
            // line.
            using (StreamWriter sw = File.AppendText(LogPad))
            {
                sw.WriteLine("radarvakken laden compleet");
            }

            // ArgumentStart is cleared at the end of this branch, so the argument handling runs
            // only on the first completion. While it is set, the Offline branch is skipped.
            if (ArgumentStart)
            {
                // oplossing voor als arg is ingesteld, maar verwijst naar een radarvak
                // waardoor ViewModel RadarVakken is geupdate, wat de view zal updaten
                // (met regenmeteranimatie), waardoor refresh scherm al gestart is, 
                // terwijl het refreshen van nieuwe radarvak nog niet is uitgevoerd!
                if (((Application.Current) as App).Arguments.Contains(@".valnemex"))
                {
                    if (ViewModel.RadarInstellingen.RegenmeterWaarden.Count > 0)
                    {
                        // toon dialoog
                        if (BedekkingFactorWindow != null)
                        {
                            BedekkingFactorWindow.Close();
                            BedekkingFactorWindow = null;
                        }
                        BedekkingFactorWindow = new BedekkingFactor()
                        {
                            Owner = this,
                            DataContext = this.DataContext,
                            Topmost = false
                        };
                        BedekkingFactorWindow.Show();
                    }

                    RegenmeterTekenen();
                    Offline = false;
                }
                else if (!string.IsNullOrWhiteSpace(NeerslagReeksPad))
                {
                    // Reached only when the arguments do not contain ".valnemex" and a series path
                    // has been set.
                    NeerslagReeksInlezen(NeerslagReeksPad);
                }
                ArgumentStart = false;
            }
            else if (Offline)
            {
                // Follows the same order as the argument branch: show the coverage window only
                // when rain-gauge values exist, draw the gauges, then clear Offline so this runs
                // once.
                if (ViewModel.RadarInstellingen.RegenmeterWaarden.Count > 0)
                {
                    // toon dialoog
                    if (BedekkingFactorWindow != null)
                    {
                        BedekkingFactorWindow.Close();
                        BedekkingFactorWindow = null;
                    }
                    BedekkingFactorWindow = new BedekkingFactor()
                    {
                        Owner = this,
                        DataContext = this.DataContext,
                        Topmost = false
                    };
                    BedekkingFactorWindow.Show();
                }

                RegenmeterTekenen();
                Offline = false;
            }

            // Runs on every path, so the cells are redrawn with the freshly loaded data.
            RadarZoekenTekenen(this, new EventArgs());
        }

        /// <summary>
        /// Marking the event handled keeps later handlers on its route, other than those registered
        /// for handled events, from acting on a drag while Slot is true.
        /// </summary>
        private void RadarDrag(object sender, MouseEventArgs e)
        {
            if (ViewModel.RadarInstellingen.Slot)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Applies the same Slot check to mouse-wheel input.
        /// </summary>
        private void RadarScroll(object sender, MouseWheelEventArgs e)
        {
            if (ViewModel.RadarInstellingen.Slot)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Applies the same Slot check to mouse-button input.
        /// </summary>
        private void RadarZoom(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel.RadarInstellingen.Slot)
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// Copies the selected tab's index into Filter, so the tab order defines the filter values.
        /// The index is -1 when no tab is selected.
        /// </summary>
        private void HistogramSelectieWijzigen(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.RadarInstellingen.Filter = (((TabControl)sender).SelectedIndex);
        }
    }
}
