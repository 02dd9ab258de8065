/*
 * Code-behind for the precipitation histogram tab and the radar map. Choosing a municipality keeps
 * at most one active, then either loads histograms or rebuilds the three histogram tables from the
 * view model's collections, and moves the radar map to that municipality. The tables are filtered
 * by built-up or open radar boxes and by a precipitation threshold. Double-clicking a row opens a
 * Radar window around the event's place and time. Other handlers step the slider values with the
 * mouse wheel and turn typed latitude and longitude into two projected coordinate pairs, using the
 * RadarOverride flag to guard against re-entry.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Maps.MapControl.WPF;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using ValneMex.Properties;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        #region Neerslag Histogram
        /// <summary>
        /// Runs on a municipality cell and reads the Gemeente from the cell's DataContext, so the
        /// sender must be a DataGridCell bound to a Gemeente.
        /// </summary>
        private void GemeenteSelecteren(object sender, EventArgs e)
        {
            Settings.Default.AantalTellingen++;
            var Cell = (DataGridCell)sender;
            Gemeente Gemeente = (Gemeente)Cell.DataContext;
            // Unchecked because the switch-off below made room for another municipality: that
            // call loads or filters, so this one must not start a second load.
            if (!Gemeente.Actief && ViewModel.Gemeenten.Any(Parameter => Parameter.Actief))
            {
                return;
            }
            // At most one municipality stays active. Every other active one, matched by
            // Omschrijving, is switched off before the load or filter below.
            if (Gemeente.Actief)
            {
                foreach (Gemeente collectie in ViewModel.Gemeenten.Where(Parameter => (!Parameter.Omschrijving.Equals(Gemeente.Omschrijving)) && (Parameter.Actief)))
                {
                    collectie.Actief = false;
                }
            }
            // A load is needed only while some active municipality is not yet Getekend; otherwise
            // the rows already in the view model only need refiltering.
            if (ViewModel.Gemeenten.Where(Parameter => Parameter.Actief && !Parameter.Getekend).Count() > 0)
            {
                HistogrammenLaden();
            }
            else
            {
                HistogramTabellenFilteren();
            }
            // The map and headers are set after the load or filter, based on what is active at
            // that point.
            if (ViewModel.Gemeenten.Where(Parameter => Parameter.Actief).Count() > 0)
            {
                if (Gemeente.Actief)
                {
                    // Breedtegraad and Lengtegraad are divided by the number of radar boxes to
                    // give their mean position, so they hold sums; for example, three boxes with a
                    // latitude sum of 156.6 give a centre latitude of 52.2.
                    RadarKaart.Center = new Location() { Latitude = Gemeente.Breedtegraad / Gemeente.RadarVakken.Count, Longitude = Gemeente.Lengtegraad / Gemeente.RadarVakken.Count };
                    RadarKaart.ZoomLevel = 11;
                    HistogramGemeentenGroupBox.Header = "neerslagsom per km² radarvakken, aaneengesloten periode per gemeente (" + Gemeente.Omschrijving + ")";
                    HistogramGemeentenOverzichtGroupBox.Header = "neerslagsom per km² radarvakken, aaneengesloten periode per gemeente (" + Gemeente.Omschrijving + ")";
                }
            }
            else
            {
                // With nothing active, the map goes back to a fixed wide view and the headers lose
                // the municipality name.
                RadarKaart.Center = new Location() { Latitude = 52.15, Longitude = 5.55 };
                RadarKaart.ZoomLevel = 7.25;
                HistogramGemeentenGroupBox.Header = "neerslagsom per km² radarvakken, aaneengesloten periode per gemeente";
                HistogramGemeentenOverzichtGroupBox.Header = "neerslagsom per km² radarvakken, aaneengesloten periode per gemeente";
            }
        }

        /// <summary>
        /// Hides every visible row in HistogramGemeenten except the row that owns the clicked cell,
        /// so at most that row stays Zichtbaar; the clicked row's own flag is not changed here.
        /// </summary>
        private void HistogramGemeenteSelecteren(object sender, RoutedEventArgs e)
        {
            foreach (HistogramGemeenteGebeurtenis HistogramGemeente in ViewModel.RadarInstellingen.HistogramSelectie.HistogramGemeenten.Where(Parameter => Parameter.Zichtbaar))
            {
                // The row item is found through the cell's BindingGroup.Owner, which is taken to
                // be the DataGridRow holding the cell.
                if (!HistogramGemeente.Equals((HistogramGemeenteGebeurtenis)(((DataGridRow)((DataGridCell)sender).BindingGroup.Owner)).Item))
                {
                    HistogramGemeente.Zichtbaar = false;
                }
            }
            // Marking the event handled stops it from routing further up the visual tree.
            e.Handled = true;
        }

        /// <summary>
        /// Same rule as HistogramGemeenteSelecteren, but applied to the
        /// HistogramGebeurtenisOverzicht collection that feeds the overview table.
        /// </summary>
        private void HistogramGemeenteOverzichtSelecteren(object sender, RoutedEventArgs e)
        {
            foreach (HistogramGemeenteGebeurtenis HistogramGemeente in ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Where(Parameter => Parameter.Zichtbaar))
            {
                if (!HistogramGemeente.Equals((HistogramGemeenteGebeurtenis)(((DataGridRow)((DataGridCell)sender).BindingGroup.Owner)).Item))
                {
                    HistogramGemeente.Zichtbaar = false;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Rebuilds the three table sources from scratch for every active municipality; if neither
        /// Bebouwd nor Onbebouwd is set, all three stay empty.
        /// </summary>
        private void HistogramTabellenFilteren()
        {
            ObservableCollection<HistogramGebeurtenis> HistogramMetingen = new ObservableCollection<HistogramGebeurtenis>();
            ObservableCollection<HistogramGemeenteGebeurtenis> HistogramMetingenGemeenten = new ObservableCollection<HistogramGemeenteGebeurtenis>();
            ObservableCollection<HistogramGemeenteGebeurtenis> HistogramGebeurtenissenOverzicht = new ObservableCollection<HistogramGemeenteGebeurtenis>();
            foreach (Gemeente Gemeente in ViewModel.Gemeenten.Where(Parameter => Parameter.Actief))
            {
                // Both flags set means no split by box type: every box counts, and the N-columns
                // are used for the overview.
                if (ViewModel.RadarInstellingen.Bebouwd && ViewModel.RadarInstellingen.Onbebouwd)
                {
                    // Each pass builds a new collection from the previous one plus this
                    // municipality's rows. Only events strictly above NeerslagFilter are kept, so
                    // with a filter of 20 an event of exactly 20 is left out.
                    HistogramMetingen = new ObservableCollection<HistogramGebeurtenis>(HistogramMetingen.Concat(ViewModel.RadarInstellingen.HistogramSelectie.HistogramOverzicht.Where(Parameter => Parameter.Vak.Gemeente.Equals(Gemeente.Omschrijving) && Parameter.Neerslag > ViewModel.RadarInstellingen.NeerslagFilter)));
                    HistogramMetingenGemeenten = new ObservableCollection<HistogramGemeenteGebeurtenis>(HistogramMetingenGemeenten.Concat(ViewModel.RadarInstellingen.HistogramSelectie.HistogramGemeenten.Where(Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving))));
                    // Overview rows are kept when any of the seven N-columns is positive. They are
                    // sorted by N120 first, and each later column only breaks ties, so one N120
                    // event outranks any number of N100 events.
                    HistogramGebeurtenissenOverzicht = new ObservableCollection<HistogramGemeenteGebeurtenis>(HistogramGebeurtenissenOverzicht.Concat(ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Where(Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving) && ((Parameter.N120 > 0) || (Parameter.N100 > 0) || (Parameter.N80 > 0) || (Parameter.N60 > 0) || (Parameter.N30 > 0) || (Parameter.N20 > 0) || (Parameter.N10 > 0)))
                        .OrderByDescending(Parameter => Parameter.N120).ThenByDescending(Parameter => Parameter.N100).ThenByDescending(Parameter => Parameter.N80).ThenByDescending(Parameter => Parameter.N60).ThenByDescending(Parameter => Parameter.N30).ThenByDescending(Parameter => Parameter.N20).ThenByDescending(Parameter => Parameter.N10)));
                }
                else if (ViewModel.RadarInstellingen.Bebouwd)
                {
                    // Same as above but restricted to built-up boxes (Vak.Bebouwd); municipality
                    // rows need a positive Bebouwd count, and the overview uses the B-columns.
                    HistogramMetingen = new ObservableCollection<HistogramGebeurtenis>(HistogramMetingen.Concat(ViewModel.RadarInstellingen.HistogramSelectie.HistogramOverzicht.Where(Parameter => Parameter.Vak.Gemeente.Equals(Gemeente.Omschrijving) && Parameter.Neerslag > ViewModel.RadarInstellingen.NeerslagFilter && Parameter.Vak.Bebouwd)));
                    HistogramMetingenGemeenten = new ObservableCollection<HistogramGemeenteGebeurtenis>(HistogramMetingenGemeenten.Concat(ViewModel.RadarInstellingen.HistogramSelectie.HistogramGemeenten.Where(Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving) && Parameter.Bebouwd > 0)));
                    HistogramGebeurtenissenOverzicht = new ObservableCollection<HistogramGemeenteGebeurtenis>(HistogramGebeurtenissenOverzicht.Concat(ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Where(Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving) && ((Parameter.B120 > 0) || (Parameter.B100 > 0) || (Parameter.B80 > 0) || (Parameter.B60 > 0) || (Parameter.B30 > 0) || (Parameter.B20 > 0) || (Parameter.B10 > 0)))
                        .OrderByDescending(Parameter => Parameter.B120).ThenByDescending(Parameter => Parameter.B100).ThenByDescending(Parameter => Parameter.B80).ThenByDescending(Parameter => Parameter.B60).ThenByDescending(Parameter => Parameter.B30).ThenByDescending(Parameter => Parameter.B20).ThenByDescending(Parameter => Parameter.B10)));
                }
                else if (ViewModel.RadarInstellingen.Onbebouwd)
                {
                    // Mirror of the built-up branch for open boxes, using Onbebouwd and the
                    // O-columns.
                    HistogramMetingen = new ObservableCollection<HistogramGebeurtenis>(HistogramMetingen.Concat(ViewModel.RadarInstellingen.HistogramSelectie.HistogramOverzicht.Where(Parameter => Parameter.Vak.Gemeente.Equals(Gemeente.Omschrijving) && Parameter.Neerslag > ViewModel.RadarInstellingen.NeerslagFilter && !Parameter.Vak.Bebouwd)));
                    HistogramMetingenGemeenten = new ObservableCollection<HistogramGemeenteGebeurtenis>(HistogramMetingenGemeenten.Concat(ViewModel.RadarInstellingen.HistogramSelectie.HistogramGemeenten.Where(Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving) && Parameter.Onbebouwd > 0)));
                    HistogramGebeurtenissenOverzicht = new ObservableCollection<HistogramGemeenteGebeurtenis>(HistogramGebeurtenissenOverzicht.Concat(ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Where(Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving) && ((Parameter.O120 > 0) || (Parameter.O100 > 0) || (Parameter.O80 > 0) || (Parameter.O60 > 0) || (Parameter.O30 > 0) || (Parameter.O20 > 0) || (Parameter.O10 > 0)))
                        .OrderByDescending(Parameter => Parameter.O120).ThenByDescending(Parameter => Parameter.O100).ThenByDescending(Parameter => Parameter.O80).ThenByDescending(Parameter => Parameter.O60).ThenByDescending(Parameter => Parameter.O30).ThenByDescending(Parameter => Parameter.O20).ThenByDescending(Parameter => Parameter.O10)));
                }
            }
            // Assigning new ItemsSource instances replaces the grids' contents all at once rather
            // than editing the bound collections in place.
            HistogramTabel.ItemsSource = HistogramMetingen;
            HistogramGemeentenTabel.ItemsSource = HistogramMetingenGemeenten;
            HistogramGemeentenOverzichtTabel.ItemsSource = HistogramGebeurtenissenOverzicht;
        }

        private void NeerslagFilterAanpassen(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips filtering while no histogram selection has been loaded yet.
            if (ViewModel.RadarInstellingen.HistogramSelectie.HistogramOverzicht != null)
            {
                HistogramTabellenFilteren();
            }
        }

        /// <summary>
        /// Moves the precipitation threshold by 5 per wheel notch and clamps it to the slider
        /// range; for example, 98 with a maximum of 100 becomes 103, then 100.
        /// </summary>
        private void NeerslagFilterScroll(object sender, MouseWheelEventArgs e)
        {
            int FilterHoogte = ViewModel.RadarInstellingen.NeerslagFilter;
            if (e.Delta > 0)
            {
                FilterHoogte += 5;
                if (FilterHoogte > NeerslagFilterSlider.Maximum)
                {
                    FilterHoogte = (int)NeerslagFilterSlider.Maximum;
                }
            }
            else
            {
                FilterHoogte -= 5;
                if (FilterHoogte < NeerslagFilterSlider.Minimum)
                {
                    FilterHoogte = (int)NeerslagFilterSlider.Minimum;
                }
            }
            ViewModel.RadarInstellingen.NeerslagFilter = FilterHoogte;
        }

        /// <summary>
        /// Opens a Radar window for the grid's selected item, not for the sender row, centred on
        /// the event's radar box and covering 12 hours before to 12 hours after its Datum.
        /// </summary>
        private void HistogramGebeurtenisOpenen(object sender, EventArgs e)
        {
            int Index = ((DataGridRow)sender).GetIndex();
            HistogramGebeurtenis HistogramGebeurtenis = HistogramTabel.SelectedItem as HistogramGebeurtenis;
            Radar Radar = new Radar(new Location() { Latitude = HistogramGebeurtenis.Vak.Breedtegraad, Longitude = HistogramGebeurtenis.Vak.Lengtegraad }, HistogramGebeurtenis.Datum.AddHours(-12), HistogramGebeurtenis.Datum.AddHours(12));
            // Sharing the main DataContext and setting Owner ties the new window to this window
            // and its view model.
            Radar.DataContext = this.DataContext;
            Radar.Owner = this;
            Radar.Show();
        }

        /// <summary>
        /// Looks up the municipality by name and centres on its mean box position, using the same
        /// sum-divided-by-count rule as GemeenteSelecteren; the time span is widened by 12 hours on
        /// each side of DatumBegin to DatumEind.
        /// </summary>
        private void HistogramGemeenteGebeurtenisOpenen(object sender, EventArgs e)
        {
            int Index = ((DataGridRow)sender).GetIndex();
            HistogramGemeenteGebeurtenis HistogramGemeenteGebeurtenis = HistogramGemeentenTabel.SelectedItem as HistogramGemeenteGebeurtenis;
            Gemeente Gemeente = ViewModel.Gemeenten.Where(Parameter => Parameter.Omschrijving.Equals(HistogramGemeenteGebeurtenis.Gemeente)).FirstOrDefault();
            Radar Radar = new Radar(new Location() { Latitude = Gemeente.Breedtegraad / Gemeente.RadarVakken.Count, Longitude = Gemeente.Lengtegraad / Gemeente.RadarVakken.Count }, HistogramGemeenteGebeurtenis.DatumBegin.AddHours(-12), HistogramGemeenteGebeurtenis.DatumEind.AddHours(12));
            Radar.DataContext = this.DataContext;
            Radar.Owner = this;
            Radar.Show();
        }

        /// <summary>
        /// Centres on the mean position of the boxes of every event across all Histogrammen that
        /// lies in this municipality within DatumBegin to DatumEind, inclusive at both ends.
        /// </summary>
        private void HistogramGemeenteOverzichtGebeurtenisOpenen(object sender, EventArgs e)
        {
            int Index = ((DataGridRow)sender).GetIndex();
            HistogramGemeenteGebeurtenis HistogramGemeenteGebeurtenis = HistogramGemeentenOverzichtTabel.SelectedItem as HistogramGemeenteGebeurtenis;
            double Breedtegraad = 0, Lengtegraad = 0; int Aantal = 0;
            foreach(Histogram Histogram in ViewModel.RadarInstellingen.Histogrammen)
            {
                foreach (HistogramGebeurtenis Gebeurtenis in Histogram.HistogramOverzicht.Where(Parameter => Parameter.Vak.Gemeente.Equals(HistogramGemeenteGebeurtenis.Gemeente) && Parameter.Datum >= HistogramGemeenteGebeurtenis.DatumBegin && Parameter.Datum <= HistogramGemeenteGebeurtenis.DatumEind))
                {
                    // A box is added once per matching event, so a box with three events in the
                    // span weighs three times in the mean.
                    Breedtegraad += Gebeurtenis.Vak.Breedtegraad;
                    Lengtegraad += Gebeurtenis.Vak.Lengtegraad;
                    Aantal++;
                }
            }
            Breedtegraad /= Aantal;
            Lengtegraad /= Aantal;
            Radar Radar = new Radar(new Location() { Latitude = Breedtegraad, Longitude = Lengtegraad }, HistogramGemeenteGebeurtenis.DatumBegin.AddHours(-12), HistogramGemeenteGebeurtenis.DatumEind.AddHours(12));
            Radar.DataContext = this.DataContext;
            Radar.Owner = this;
            Radar.Show();
        }
        #endregion

        #region Radar Kaart
        /// <summary>
        /// Steps the radar time index by one per wheel notch, clamped to the slider's minimum and
        /// maximum.
        /// </summary>
        private void RadarTijdScroll(object sender, MouseWheelEventArgs e)
        {
            int Tijdstip = ViewModel.RadarInstellingen.Tijdstip;
            if (e.Delta > 0)
            {
                Tijdstip++;
                if (Tijdstip > RadarTijdSlider.Maximum)
                {
                    Tijdstip = (int)RadarTijdSlider.Maximum;
                }
            }
            else
            {
                Tijdstip--;
                if (Tijdstip < RadarTijdSlider.Minimum)
                {
                    Tijdstip = (int)RadarTijdSlider.Minimum;
                }
            }
            ViewModel.RadarInstellingen.Tijdstip = Tijdstip;
        }

        /// <summary>
        /// Converts the typed WGS84 latitude and longitude into two projected points: the oblique
        /// stereographic grid from the first Proj4 string, rounded into RDX and RDY, and the polar
        /// stereographic grid from the second, which has kilometre axis units, turned into VakX and
        /// VakY.
        /// </summary>
        private void RadarWijzigenWGS(object sender, TextChangedEventArgs e)
        {
            if (!RadarOverride)
            {
                DotSpatial.Projections.ProjectionInfo Projection = new DotSpatial.Projections.ProjectionInfo();
                Projection = DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984;
                DotSpatial.Projections.ProjectionInfo Projection2 = DotSpatial.Projections.ProjectionInfo.FromProj4String("+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.9999079 +x_0=155000 +y_0=463000 +ellps=bessel +towgs84=565.4171,50.3319,465.5524,-0.398957,0.343988,-1.87740,4.0725 +units=m +no_defs");
                DotSpatial.Projections.ProjectionInfo Projection3 = DotSpatial.Projections.ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

                double Breedtegraad = 0, Lengtegraad = 0;
                // Parsing uses the invariant culture, so a decimal point is expected; text that
                // fails to parse leaves the value at 0.
                double.TryParse(ViewModel.RadarInstellingen.Breedtegraad, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Breedtegraad);
                double.TryParse(ViewModel.RadarInstellingen.Lengtegraad, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Lengtegraad);
                                
                // The arrays hold longitude first and are reprojected in place, one point with
                // zero height, so element 0 becomes projected X and element 1 becomes projected Y.
                double[] XYArray = new[] { Lengtegraad, Breedtegraad };
                DotSpatial.Projections.Reproject.ReprojectPoints(XYArray, new double[1] { 0 }, Projection, Projection2, 0, 1);
                double[] XYArray2 = new[] { Lengtegraad, Breedtegraad };
                DotSpatial.Projections.Reproject.ReprojectPoints(XYArray2, new double[1] { 0 }, Projection, Projection3, 0, 1);

                // RadarOverride stays true while the derived fields are written, so any re-entry
                // into this handler during those writes returns at once.
                RadarOverride = true;
                ViewModel.RadarInstellingen.RDX = ((int)Math.Round(XYArray[0])).ToString();
                ViewModel.RadarInstellingen.RDY = ((int)Math.Round(XYArray[1])).ToString();
                // VakX comes from projected Y and VakY from projected X. For example, Y of -4100.7
                // gives |-450.7|, which floors to 450, and X of 123.9 floors to 123.
                ViewModel.RadarInstellingen.VakX = ((int)Math.Floor(Math.Abs(XYArray2[1] + 3650))).ToString();
                ViewModel.RadarInstellingen.VakY = ((int)Math.Floor(XYArray2[0])).ToString();
                // The search map follows the typed position only while RadarActief is false.
                if (!RadarActief)
                {
                    RadarZoekKaart.Center = new Location() { Latitude = Breedtegraad, Longitude = Lengtegraad };
                }
                RadarOverride = false;
            }
        }
        #endregion
    }
}
