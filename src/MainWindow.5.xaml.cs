/*
 * Draws radar cells and rainfall events as map polygons on a background worker, and handles the
 * radar search view: the filter tabs, the time slider with its dashed time marker, the selected
 * cell's outline and bar chart, the gauge bar chart, dialogs, and conversion of the map centre.
 * RadarVakkenTekenen runs off the UI thread, wraps each polygon creation in Dispatcher.Invoke and
 * reports to VoortgangsDialoog, which RadarVakkenTekenenCompleet closes. Polygon visibility, and
 * the fill of event polygons, come from multi-bindings, so later changes to filters, selections
 * and event flags show or hide polygons without a redraw. SelectieVakTekenen and RegenmeterTekenen
 * both feed VerloopTekenen, which ends with TijdMaskerTekenen, the marker that
 * RadarTijdstipAanpassen also moves.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Newtonsoft.Json;
using DotSpatial.Projections;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using Control = System.Windows.Controls.Control;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Background worker body in two phases: first a pale base polygon for every cell of each
        /// newly active municipality, then one coloured polygon per rainfall event of those
        /// municipalities, drawn on top.
        /// </summary>
        private void RadarVakkenTekenen(object sender, DoWorkEventArgs e)
        {
            // Counts events drawn in the second phase, for the progress bar and the
            // "current/total" message.
            int i = 0;
            // Collects, across all histograms, the events of every municipality drawn in this run,
            // so they can be drawn after all base cells exist.
            ObservableCollection<HistogramGebeurtenis> HistogrammenAlles = new ObservableCollection<HistogramGebeurtenis>();

            // Getekend is set true at the end of each iteration, so a municipality is drawn once;
            // later runs pick up only municipalities activated since.
            foreach (Gemeente Gemeente in ViewModel.Gemeenten.Where(Parameter => Parameter.Actief == true && Parameter.Getekend == false))
            {
                //Selecteer alle histogrammen
                foreach (Histogram Histogram in ViewModel.RadarInstellingen.Histogrammen)
                {
                    //Selecteer de histogrammen met de gemeente die actief is
                    foreach (HistogramGebeurtenis HistogramGebeurtenis in Histogram.HistogramOverzicht.Where(Parameter => Parameter.Vak.Gemeente.Equals(Gemeente.Omschrijving)))
                    {
                        HistogrammenAlles.Add(HistogramGebeurtenis);
                    }
                }

                // Base cells: one per RadarVak of the municipality, whether or not it has events.
                foreach (RadarVak Vak in Gemeente.RadarVakken)
                {                  
                    // Map polygons and RadarLaag belong to the UI thread, so each is built inside
                    // a synchronous Dispatcher.Invoke; the worker waits until the cell is added.
                    Dispatcher.Invoke(() =>
                    {
                        LocationCollection RadarVakLocatieCollectie = new LocationCollection();
                        // Each corner array holds longitude at index 0 and latitude at index 1;
                        // the order NW, SW, SE, NE walks the cell's outline.
                        RadarVakLocatieCollectie.Add(new Location { Longitude = Vak.NW[0], Latitude = Vak.NW[1] });
                        RadarVakLocatieCollectie.Add(new Location { Longitude = Vak.SW[0], Latitude = Vak.SW[1] });
                        RadarVakLocatieCollectie.Add(new Location { Longitude = Vak.SE[0], Latitude = Vak.SE[1] });
                        RadarVakLocatieCollectie.Add(new Location { Longitude = Vak.NE[0], Latitude = Vak.NE[1] });

                        // A translucent white fill keeps the base map readable under the cell
                        // grid.
                        SolidColorBrush RadarVakKleur = new SolidColorBrush(Colors.White);
                        RadarVakKleur.Opacity = 0.3;

                        MapPolygonExtended RadarVak = new MapPolygonExtended
                        {
                            Locations = RadarVakLocatieCollectie,
                            StrokeThickness = 1,
                            Fill = RadarVakKleur
                        };

                        // Built-up cells get z-index -1 and the rest -2, so built-up outlines sit
                        // above open ones; event polygons take the rounded-up rainfall as z-index,
                        // which for rainfall of zero or more puts them above both.
                        if (Vak.Bebouwd == true)
                        {
                            RadarVak.Stroke = Brushes.Black;
                            Canvas.SetZIndex(RadarVak, -1);
                        }
                        else
                        {
                            RadarVak.Stroke = Brushes.DarkGreen;
                            Canvas.SetZIndex(RadarVak, -2);
                        }

                        // GemeenteVisibilityConverter gets the values by position in the order
                        // they are added; bindings without a Source resolve against the polygon's
                        // DataContext.
                        MultiBinding TemporaleVisibilityBinding = new MultiBinding { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new GemeenteVisibilityConverter() };
                        TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Filter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                        TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = ViewModel.RadarInstellingen, Path = new PropertyPath("NeerslagFilter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                        TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = Gemeente, Path = new PropertyPath("Actief"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                        TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.HistogramSelectie"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});
                        TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Bebouwd"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                        TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Onbebouwd"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                        
                        // The value count varies: six fixed values, then per histogram one entry
                        // for the histogram plus three per event of this cell. Two histograms, the
                        // first with two events for the cell and the second with none, give 6 + 1
                        // + 6 + 1 = 14 values.
                        foreach (Histogram Histogram in ViewModel.RadarInstellingen.Histogrammen)
                        {
                            // A binding with a Source but no Path passes the Histogram object
                            // itself to the converter.
                            TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = Histogram});

                            foreach (HistogramGebeurtenis HistogramGebeurtenis in Histogram.HistogramOverzicht.Where(Parameter => Parameter.Vak.Equals(Vak)))
                            {
                                TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = HistogramGebeurtenis, Path = new PropertyPath("Zichtbaar"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                                TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = HistogramGebeurtenis, Path = new PropertyPath("Neerslag") });
                                TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = HistogramGebeurtenis.Vak, Path = new PropertyPath("Bebouwd") });
                            }
                        }

                        // Bound after all parts are added, so the converter sees the full list
                        // from its first evaluation.
                        RadarVak.SetBinding(VisibilityProperty, TemporaleVisibilityBinding);
                        RadarLaag.Children.Add(RadarVak);
                    }
                    );
                }

                // Marked only after all its cells are queued on the dispatcher, so this
                // municipality is skipped on the next run.
                Gemeente.Getekend = true;
            }

            // With no collected events the loop below does not run, so the division for progress
            // never sees a zero total.
            int RadarVakkenTotaal = HistogrammenAlles.Count;

            foreach (HistogramGebeurtenis Gebeurtenis in HistogrammenAlles)
            {
                // Progress is the share already drawn, shown before drawing: with 200 events the
                // first pass shows 0 and "1/200", the last 0.995 and "200/200".
                VoortgangsDialoog.SetProgress((double)i / (double)RadarVakkenTotaal);
                VoortgangsDialoog.SetMessage("Bezig met het tekenen van de radartellingen." + Environment.NewLine + Environment.NewLine + "Huidige vak: " + (i + 1) + "/" + RadarVakkenTotaal);

                Dispatcher.Invoke(() => 
                {
                    // The event's municipality is looked up by its description; its Actief flag
                    // feeds the visibility binding below.
                    Gemeente HistogramGebeurtenisGemeente = ViewModel.Gemeenten.Where(Parameter => Parameter.Omschrijving.Equals(Gebeurtenis.Vak.Gemeente)).FirstOrDefault();

                    LocationCollection RadarVakLocatieCollectie = new LocationCollection();
                    RadarVakLocatieCollectie.Add(new Location { Longitude = Gebeurtenis.Vak.NW[0], Latitude = Gebeurtenis.Vak.NW[1] });
                    RadarVakLocatieCollectie.Add(new Location { Longitude = Gebeurtenis.Vak.SW[0], Latitude = Gebeurtenis.Vak.SW[1] });
                    RadarVakLocatieCollectie.Add(new Location { Longitude = Gebeurtenis.Vak.SE[0], Latitude = Gebeurtenis.Vak.SE[1] });
                    RadarVakLocatieCollectie.Add(new Location { Longitude = Gebeurtenis.Vak.NE[0], Latitude = Gebeurtenis.Vak.NE[1] });

                    // The first histogram whose overview holds this event; its HistogramGemeenten
                    // and its other events of the same cell are used below.
                    Histogram Histogram = ViewModel.RadarInstellingen.Histogrammen.Where(Parameter => Parameter.HistogramOverzicht.Contains(Gebeurtenis)).FirstOrDefault();

                    // No fill is set here; it comes from the colour binding below so a legend
                    // change recolours the polygon.
                    MapPolygonExtended RadarVak = new MapPolygonExtended
                    {
                        Locations = RadarVakLocatieCollectie,
                        StrokeThickness = 1,
                    }; 

                    // Same outline colours as the base cells: black for built-up, dark green
                    // otherwise.
                    if (Gebeurtenis.Vak.Bebouwd == true)
                    {
                        RadarVak.Stroke = Brushes.Black;
                    }
                    else
                    {
                        RadarVak.Stroke = Brushes.DarkGreen;
                    }

                    // Rounding rainfall up orders the events by intensity: 2.3 mm gives z-index 3
                    // and 0.4 mm gives 1, so heavier cells cover lighter ones where they overlap.
                    Canvas.SetZIndex(RadarVak, (int)Math.Ceiling(Gebeurtenis.Neerslag));

                    // HistogramKleurConverter picks the colour from the overview legend and this
                    // event's rainfall, recalculated whenever either changes.
                    MultiBinding RadarVakKleurBinding = new MultiBinding { Converter = new HistogramKleurConverter(), Mode = BindingMode.OneWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
                    RadarVakKleurBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.OverzichtLegenda"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    RadarVakKleurBinding.Bindings.Add(new Binding { Source = Gebeurtenis, Path = new PropertyPath("Neerslag") });
                    RadarVak.SetBinding(MapPolygonExtended.FillProperty, RadarVakKleurBinding);

                    //Variabelen om te zorgen dat pas na de eerste meting een nieuwe duur begint
                    HistogramGemeenteGebeurtenis EersteMetingGemeente = Histogram.HistogramGemeenten.Where(Parameter => Parameter.Gemeente.Equals(Gebeurtenis.Vak.Gemeente) && Parameter.DatumBegin <= Gebeurtenis.Datum && Parameter.DatumEind >= Gebeurtenis.Datum).FirstOrDefault();
                    // The same date-range match as the line above, but against the overall
                    // HistogramGebeurtenisOverzicht instead of this histogram's
                    // HistogramGemeenten; either result is null when no period covers the event's
                    // date.
                    HistogramGemeenteGebeurtenis EersteMetingOngefilterd = ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Where(Parameter => Parameter.Gemeente.Equals(Gebeurtenis.Vak.Gemeente) && Parameter.DatumBegin <= Gebeurtenis.Datum && Parameter.DatumEind >= Gebeurtenis.Datum).FirstOrDefault();

                    // RadarVisibilityConverter reads values by position: filter, event Zichtbaar,
                    // rainfall, rainfall filter, the two period matches, municipality Actief,
                    // histogram selection, the histogram, the built-up and open switches and the
                    // cell's Bebouwd, thirteen in all, then the earlier events.
                    MultiBinding TemporaleVisibilityBinding = new MultiBinding { Converter = new RadarVisibilityConverter(), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Filter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = Gebeurtenis, Path = new PropertyPath("Zichtbaar") });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = Gebeurtenis, Path = new PropertyPath("Neerslag") });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.NeerslagFilter"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = EersteMetingGemeente, Path = new PropertyPath("Zichtbaar") });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = EersteMetingOngefilterd, Path = new PropertyPath("Zichtbaar") });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = HistogramGebeurtenisGemeente, Path = new PropertyPath("Actief"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.HistogramSelectie"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = Histogram});
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Bebouwd"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Path = new PropertyPath("RadarInstellingen.Onbebouwd"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                    TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = Gebeurtenis.Vak, Path = new PropertyPath("Bebouwd") });

                    // Adds Zichtbaar of every earlier event (lower Index) of the same cell in this
                    // histogram; an event with three predecessors gives 13 + 3 = 16 values.
                    foreach (HistogramGebeurtenis HistogramGebeurtenis in Histogram.HistogramOverzicht.Where(Parameter => Parameter.Vak.Equals(Gebeurtenis.Vak) && Parameter.Index < Gebeurtenis.Index))
                    {
                        TemporaleVisibilityBinding.Bindings.Add(new Binding { Source = HistogramGebeurtenis, Path = new PropertyPath("Zichtbaar") });
                    }

                    RadarVak.SetBinding(VisibilityProperty, TemporaleVisibilityBinding);

                    //Maak tooltip en voeg toe
                    StackPanel AttributenPanel = new StackPanel { Orientation = System.Windows.Controls.Orientation.Vertical };
                    
                    // The tooltip shows the cell label, the event time and its rainfall with two
                    // decimals, such as "1.25 mm".
                    AttributenPanel.Children.Add(new TextBlock { FontWeight = FontWeights.SemiBold, Text = Gebeurtenis.Vak.XY });
                    AttributenPanel.Children.Add(new TextBlock { FontWeight = FontWeights.SemiBold, Text = Gebeurtenis.Datum.ToString("yyyyMMdd HH:mm") });
                    AttributenPanel.Children.Add(new TextBlock { Text = Gebeurtenis.Neerslag.ToString("F") + " mm" });
                    
                    RadarVak.ToolTip = AttributenPanel; 

                    RadarLaag.Children.Add(RadarVak);
                });

                // Incremented after the invoke returns, so the next progress call counts this
                // event as drawn.
                i++;
            }
        }
        #pragma warning restore CS4014

        /// <summary>
        /// Runs when the worker ends; CloseAsync is not awaited, so this returns before the dialog
        /// has finished closing.
        /// </summary>
        private void RadarVakkenTekenenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            VoortgangsDialoog.CloseAsync();
        }

        private void FilterAanpassen(object sender, SelectionChangedEventArgs e)
        {
            // The tab index becomes the filter; it also indexes the seven series of Reeksen in
            // SelectieVakTekenen, so the tab order must follow that list.
            ViewModel.RadarInstellingen.ZoekFilter = (sender as TabControl).SelectedIndex;

            // Indices 3 to 6 select N180 to N1440 in Reeksen and use the cumulative legend; 0 to 2
            // use the time-course legend.
            if (ViewModel.RadarInstellingen.ZoekFilter > 2)
            {
                ViewModel.RadarInstellingen.Legenda = ViewModel.RadarInstellingen.CumulatiefLegenda;
            }
            else
            {
                ViewModel.RadarInstellingen.Legenda = ViewModel.RadarInstellingen.TijdverloopLegenda;
            }

            // Redraws the selected cell's bars with the new series and legend.
            SelectieVakTekenen();

            // An open coverage-factor window is redrawn too, so it follows the same filter.
            if (BedekkingFactorWindow != null)
            {
                BedekkingFactorWindow.RadarTekenen(this, new EventArgs());
            }
        }

        private void RadarTijdstipAanpassen(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Each slider step is five minutes: Tijdstip 12 shows DatumBegin plus one hour.
            RadarTijd.Content = ViewModel.RadarInstellingen.DatumBegin.AddMinutes(5 * ViewModel.RadarInstellingen.Tijdstip).ToString("yyyy-MM-dd HH:mm");
            // Keeps the time courses scrolled in proportion to the slider: a value at half of
            // Maximum scrolls to half of the scrollable width.
            RadarScrollViewer.ScrollToHorizontalOffset((e.NewValue / RadarTijdSlider.Maximum) * RadarScrollViewer.ScrollableWidth);

            // Both canvases share the time axis, so the marker moves on each.
            TijdMaskerTekenen(RadarVerloopCanvas);
            TijdMaskerTekenen(RegenmeterVerloopCanvas);
        }

        /// <summary>
        /// Draws the dashed vertical line marking the current Tijdstip, replacing any earlier one.
        /// </summary>
        private void TijdMaskerTekenen(Canvas ActieveCanvas)
        {
            // Elements are gathered first because removing from Children while enumerating it
            // would throw.
            List<UIElement> TeVerwijderenElementen = new List<UIElement>();

            //Verwijder het vorige verticale lijntje als deze al bestaat
            foreach (UIElement Element in ActieveCanvas.Children)
            {
                // Only exact Polyline instances are removed, so the Rectangle bars from
                // VerloopTekenen stay.
                if (Element.GetType().Equals(typeof(Polyline)))
                {
                    TeVerwijderenElementen.Add(Element);
                }
            }

            foreach (UIElement TeVerwijderenElement in TeVerwijderenElementen)
            {
                ActieveCanvas.Children.Remove(TeVerwijderenElement);
            }

            // Before layout the canvas has zero size; the old marker is still removed but no new
            // one is drawn.
            if (ActieveCanvas.ActualWidth > 0 && ActieveCanvas.ActualHeight > 0)
            {
                double CanvasBreedte = ActieveCanvas.ActualWidth;
                double CanvasHoogte = ActieveCanvas.ActualHeight;

                PointCollection MaskerCollectie = new PointCollection 
                { 
                    new Point
                    { 
                        // X is the slider step over the number of five-minute steps in the period:
                        // a 1440-minute period has 288 steps, so Tijdstip 144 on a 576-wide canvas
                        // gives X = 288, the middle.
                        X = (((double)(this.ViewModel.RadarInstellingen.Tijdstip)) / (((this.ViewModel.RadarInstellingen.DatumEind - this.ViewModel.RadarInstellingen.DatumBegin).TotalMinutes) / 5)) * CanvasBreedte, 
                        Y = 0
                    },
                    new Point
                    { 
                        X = (((double)(this.ViewModel.RadarInstellingen.Tijdstip)) / (((this.ViewModel.RadarInstellingen.DatumEind - this.ViewModel.RadarInstellingen.DatumBegin).TotalMinutes) / 5)) * CanvasBreedte,
                        Y = CanvasHoogte
                    },
                };

                // A 4-on, 4-off dash keeps the bars behind the marker visible.
                Polyline RadarMasker = new Polyline { Points = MaskerCollectie, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Stroke = Brushes.Black, StrokeThickness = 1, StrokeDashArray = { 4, 4 } };
                // Aliased edges keep the one-pixel line sharp instead of blurred across two
                // pixels.
                RenderOptions.SetEdgeMode(RadarMasker, System.Windows.Media.EdgeMode.Aliased);

                ActieveCanvas.Children.Add(RadarMasker);
            }
        }

        /// <summary>
        /// Shows a MahApps message dialog over this window and returns the button the user chose.
        /// </summary>
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            MetroWindow window = this;
            // MetroDialogOptions belongs to the window, so this colour scheme also applies to
            // later dialogs that use these options until another call changes it.
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(window, title, message, dialogStyle, window.MetroDialogOptions);
        }

        /// <summary>
        /// Shows a non-cancelable progress dialog in the theme colours; the caller keeps the
        /// controller to update and close it.
        /// </summary>
        public async Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            MetroWindow window = this;
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await window.ShowProgressAsync(title, message, false, window.MetroDialogOptions);
        }

        /// <summary>
        /// Same as ShowProgressMessage but with the accent colour scheme, which stays set on the
        /// window's options afterwards.
        /// </summary>
        public async Task<ProgressDialogController> ShowProgressMessageAlt(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            MetroWindow window = this;
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await window.ShowProgressAsync(title, message, false, window.MetroDialogOptions);
        }

        /// <summary>
        /// The red outline currently on RadarZoekLaag, kept so SelectieVakTekenen can remove it
        /// before drawing the next one.
        /// </summary>
        private MapPolyline SelectieOmtrek;

        /// <summary>
        /// The selected cell of the search grid, stored row by row as in RadarOpslaan, or null
        /// when no search has filled it.
        /// </summary>
        private RadarVak SelectieVak()
        {
            // An unparsable grid size leaves Raster at 0, so the index reduces to SelectieX.
            int Raster = 0;
            int.TryParse(ViewModel.RadarInstellingen.Raster, out Raster);
            // Row-major index: with Raster 5, SelectieX 2 and SelectieY 3 the cell is 3 * 5 + 2 =
            // 17.
            int Index = ViewModel.RadarInstellingen.SelectieY * Raster + ViewModel.RadarInstellingen.SelectieX;
            if (Index < 0 || Index >= ViewModel.RadarInstellingen.RadarVakken.Count || ViewModel.RadarInstellingen.RadarVakken[Index].Neerslagen == null)
            {
                return null;
            }
            return ViewModel.RadarInstellingen.RadarVakken[Index];
        }

        /// <summary>
        /// A cell's series in the list order of RadarKleurConverter, indexed by ZoekFilter.
        /// </summary>
        private static List<double>[] Reeksen(RadarVak Vak)
        {
            // Seven entries, positions 0 to 6: the raw series first, then N10 up to N1440.
            return new List<double>[] { Vak.Neerslagen, Vak.N10, Vak.N60, Vak.N180, Vak.N360, Vak.N720, Vak.N1440 };
        }

        /// <summary>
        /// Outlines the selected cell of the search grid on the map and draws its series for the
        /// current filter on the radar time course, with the period's total in mm.
        /// </summary>
        private void SelectieVakTekenen()
        {
            RadarVak Vak = SelectieVak();
            if (Vak == null)
            {
                return;
            }

            // The cell centre is in radar projection units, as in RadarZoekenTekenen.
            ProjectionInfo Van = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");
            LocationCollection Hoeken = new LocationCollection();
            // Five corners, the last repeating the first, because a MapPolyline does not close its
            // outline itself.
            foreach (double[] Hoek in new[] { new[] { -0.5, -0.5 }, new[] { 0.5, -0.5 }, new[] { 0.5, 0.5 }, new[] { -0.5, 0.5 }, new[] { -0.5, -0.5 } })
            {
                // The corners lie half a projection unit either side of the centre, giving a
                // square cell one unit wide.
                double[] Punt = new double[] { Vak.Lengtegraad + Hoek[0], Vak.Breedtegraad + Hoek[1] };
                // Reprojects the point in place to WGS84, the degrees the map control expects.
                Reproject.ReprojectPoints(Punt, new double[1], Van, KnownCoordinateSystems.Geographic.World.WGS1984, 0, 1);
                Hoeken.Add(new Location { Longitude = Punt[0], Latitude = Punt[1] });
            }
            // FilterAanpassen redraws without clearing the layer, so the previous outline goes first.
            RadarZoekLaag.Children.Remove(SelectieOmtrek);
            SelectieOmtrek = new MapPolyline { Locations = Hoeken, Stroke = Brushes.Red, StrokeThickness = 2 };
            RadarZoekLaag.Children.Add(SelectieOmtrek);

            // The sum is divided by 10000 for millimetres: a sum of 25000 shows "2.50 mm". The
            // total always uses the raw series, whatever the filter.
            RadarNeerslagLabel.Content = (Vak.Neerslagen.Sum() / 10000).ToString("F") + " mm";
            // Converter values per bar: filter, step and legend first, then all seven series, so
            // each bar's converter can read any series of the cell.
            VerloopTekenen(RadarVerloopCanvas, Reeksen(Vak)[ViewModel.RadarInstellingen.ZoekFilter], Stap => new object[] { ViewModel.RadarInstellingen.ZoekFilter, Stap, ViewModel.RadarInstellingen.Legenda }.Concat(Reeksen(Vak)).ToArray());
        }

        /// <summary>
        /// Draws the gauge values, one per 5-minute radar step, on the gauge time course as
        /// intensities coloured with the time-course legend, with the period's total in mm.
        /// </summary>
        private void RegenmeterTekenen()
        {
            // One gauge value per radar step, so the gauge bars line up with the radar bars on the
            // shared time axis.
            List<double> Reeks = ViewModel.RadarInstellingen.RegenmeterWaarden.Select(Parameter => Parameter.Neerslag).ToList();
            RegenmeterNeerslagLabel.Content = (Reeks.Sum() / 10000).ToString("F") + " mm";
            // Filter 0 is passed, matching the position of the raw series in Reeksen, with the
            // gauge series as the only series after the legend.
            VerloopTekenen(RegenmeterVerloopCanvas, Reeks, Stap => new object[] { 0, Stap, ViewModel.RadarInstellingen.TijdverloopLegenda, Reeks });
        }

        /// <summary>
        /// One bar per step across the canvas; the largest value fills its height. Colour and
        /// tooltip come from the radar converters, given the converter values of each step.
        /// </summary>
        private void VerloopTekenen(Canvas ActieveCanvas, List<double> Reeks, Func<int, object[]> Waarden)
        {
            // Clearing also removes the time marker, which is drawn again at the end.
            ActieveCanvas.Children.Clear();
            // An explicit Width takes precedence; an unset Width is NaN, so the laid-out width is
            // used instead.
            double Breedte = double.IsNaN(ActieveCanvas.Width) ? ActieveCanvas.ActualWidth : ActieveCanvas.Width;
            double Maximum = Reeks.Count > 0 ? Reeks.Max() : 0;
            // An empty series, or one with no value above zero, draws no bars; the marker is still
            // drawn.
            for (int Stap = 0; Stap < Reeks.Count && Maximum > 0; Stap++)
            {
                // Steps of zero or less leave a gap instead of a zero-height bar.
                if (Reeks[Stap] > 0)
                {
                    object[] StapWaarden = Waarden(Stap);
                    // Bars share the width evenly and scale to the largest value: 288 steps on a
                    // 576-wide canvas give 2-unit bars, and a value of half the maximum fills half
                    // the height.
                    Rectangle Balk = new Rectangle
                    {
                        Width = Breedte / Reeks.Count,
                        Height = Reeks[Stap] / Maximum * ActieveCanvas.ActualHeight,
                        Fill = (Brush)new RadarKleurConverter().Convert(StapWaarden, typeof(Brush), null, CultureInfo.InvariantCulture),
                        ToolTip = ViewModel.RadarInstellingen.DatumBegin.AddMinutes(5 * Stap).ToString("yyyyMMdd HH:mm") + " " + new RadarToolTipConverter().Convert(StapWaarden.Where((Waarde, Index) => Index != 2).ToArray(), typeof(string), null, CultureInfo.InvariantCulture)
                    };
                    // Bars stand on the bottom edge at their step's position: step 10 with 2-unit
                    // bars starts at 20.
                    Canvas.SetLeft(Balk, Stap * Balk.Width);
                    Canvas.SetBottom(Balk, 0);
                    ActieveCanvas.Children.Add(Balk);
                }
            }
            // Redrawn last so the marker sits above the new bars.
            TijdMaskerTekenen(ActieveCanvas);
        }

        /// <summary>
        /// Undoes the lock that RadarZoeken sets, so the map can be moved and a new search set up.
        /// </summary>
        private void RadarOntgrendelen(object sender, EventArgs e)
        {
            ViewModel.RadarInstellingen.Slot = false;
        }

        private void RadarKey(object sender, KeyEventArgs e)
        {
            // While the search is locked, key events are marked handled so handlers later in the
            // route ignore them.
            if (ViewModel.RadarInstellingen.Slot)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// When the program was started with arguments, the search starts once the search map is
        /// loaded, so that RadarVakkenLadenCompleet can act on them.
        /// </summary>
        private void ArgumentTest(object sender, RoutedEventArgs e)
        {
            if (ArgumentStart)
            {
                RadarZoeken(this, new EventArgs());
            }
        }

        /// <summary>
        /// The radar and gauge time courses share one time axis, so both scroll together.
        /// </summary>
        private void CanvasScroll(object sender, ScrollChangedEventArgs e)
        {
            RadarScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
            RegenmeterScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
        }

        /// <summary>
        /// The date pickers are bound to the settings, so only the change is logged.
        /// </summary>
        private void DatumWijzigen(object sender, SelectionChangedEventArgs e)
        {
            // File.AppendText creates the log file if it does not exist yet; the writer is closed
            // after each line.
            using (StreamWriter sw = File.AppendText(LogPad))
            {
                sw.WriteLine("datum gewijzigd: " + string.Join(", ", e.AddedItems.Cast<object>()));
            }
        }

        private void RadarZoekKaart_ViewChangeEnd(object sender, MapEventArgs e)
        {
            //De override is om te checken dat de radarlocatie niet door deze eventhandler wordt veranderd
            if (RadarOverride == false)
            {
                // Raised before the position fields change, so a map move triggered by those
                // changes does not run this conversion again.
                RadarOverride = true;

                // The map centre is stored as culture-invariant text, then parsed back below for
                // the projections.
                ViewModel.RadarInstellingen.Breedtegraad = RadarZoekKaart.Center.Latitude.ToString(CultureInfo.InvariantCulture);
                ViewModel.RadarInstellingen.Lengtegraad = RadarZoekKaart.Center.Longitude.ToString(CultureInfo.InvariantCulture);

                ProjectionInfo WGS84 = new ProjectionInfo();
                WGS84 = DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984;

                // RD New is the Dutch national grid in metres, on the Bessel ellipsoid with a
                // seven-parameter shift to WGS84.
                ProjectionInfo RDNew = ProjectionInfo.FromProj4String("+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.9999079 +x_0=155000 +y_0=463000 +ellps=bessel +towgs84=565.4171,50.3319,465.5524,-0.398957,0.343988,-1.87740,4.0725 +units=m +no_defs");
                ProjectionInfo RadarPolar = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

                double RadarBreedtegraad = 0;
                double RadarLengtegraad = 0;
                double.TryParse(this.ViewModel.RadarInstellingen.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out RadarBreedtegraad);
                double.TryParse(this.ViewModel.RadarInstellingen.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out RadarLengtegraad);

                //Naar RD
                double[] RDCoördinaat = new double[2] { RadarLengtegraad, RadarBreedtegraad };
                double[] z = new double[1];

                // ReprojectPoints overwrites the array in place, hence a separate array for each
                // target projection.
                Reproject.ReprojectPoints(RDCoördinaat, z, WGS84, RDNew, 0, 1);

                //Naar radar polar stereographic
                double[] RadarCoördinaat = new double[2] { RadarLengtegraad, RadarBreedtegraad };

                Reproject.ReprojectPoints(RadarCoördinaat, new double[1], WGS84, RadarPolar, 0, 1);

                // RD coordinates are rounded to whole metres.
                this.ViewModel.RadarInstellingen.RDX = ((int)Math.Round(RDCoördinaat[0])).ToString();
                this.ViewModel.RadarInstellingen.RDY = ((int)Math.Round(RDCoördinaat[1])).ToString();
                // The radar cell is taken from the polar stereographic coordinates: y = -4200.3
                // gives |-4200.3 + 3650| = 550.3, so VakX 550; x = 50.7 gives VakY 50.
                this.ViewModel.RadarInstellingen.VakX = ((int)Math.Floor(Math.Abs((RadarCoördinaat[1]) + 3650))).ToString();
                this.ViewModel.RadarInstellingen.VakY = ((int)Math.Floor(RadarCoördinaat[0])).ToString();

                // Cleared at the end so the next map move is converted again.
                RadarOverride = false;
            }
        }

        private void RadarMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Set while a mouse button is down on the radar map.
            RadarActief = true;
        }

        private void RadarMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Cleared on release so drag state does not carry over to the next click.
            RadarActief = false;
        }

        private void RadarMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Also cleared when the pointer leaves, because a button released outside the map
            // raises no MouseUp here.
            RadarActief = false;
        }
    }
}
