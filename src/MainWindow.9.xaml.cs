/*
 * Saves rain events, either a rain gauge series or one radar grid cell, as small XML files. It
 * downloads the radar tiles around each saved point, reloads saved radar events, draws them on
 * maps and keeps each table filtered to its map's visible area. Both save handlers follow one
 * sequence: write the XML, add the event to the view-model list, project the latitude and
 * longitude to the stereographic grid given as a Proj4 string, fetch missing tiles per month, then
 * switch to the archive tab and open the folder. The Netatmo part gets or refreshes an OAuth
 * token. It then searches public rain stations inside the map's bounds on a BackgroundWorker
 * behind a progress dialog, and draws the stations found once the worker completes.
 */
#region | usings |

using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml;
using DotSpatial.Projections;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32.SafeHandles;
using ValneMex.Properties;
using Xceed.Wpf.Toolkit;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Timers;
using Path = System.IO.Path;

#endregion

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        #region | window-event handlers |

        /// <summary>
        /// Saves the series in RadarInstellingen.RegenmeterWaarden as a bui file under _buien and
        /// fetches the radar tiles around its location into _data. The first value's time, as
        /// yyyyMMdd HH:mm, names the event. The file name is gemeente_locatie_ followed by that
        /// time with slashes, colons and spaces removed. XmlWriter.Create replaces an existing
        /// file, so saving the same place and start time again overwrites the earlier file.
        /// </summary>
        private void RegenmeterOpslaan(object sender, RoutedEventArgs e)
        {
            string DataPad = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_data");
            string BuiPad = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_buien");

            if (!Directory.Exists(DataPad))
            {
                Directory.CreateDirectory(DataPad);
            }

            if (!Directory.Exists(BuiPad))
            {
                Directory.CreateDirectory(BuiPad);
            }

            // Only gemeente, locatie, datum and the module fields come from the settings here;
            // coordinates, period, total and duration are filled in while the file is written.
            Bui NieuweBui = new Bui()
            {
                Gemeente = ViewModel.RadarInstellingen.Gemeente,
                Locatie = ViewModel.RadarInstellingen.Locatie,
                Datum = ViewModel.RadarInstellingen.RegenmeterWaarden.FirstOrDefault().Datum.ToString("yyyyMMdd HH:mm"),
                ModuleNaam = ViewModel.RadarInstellingen.ModuleNaam,
                ModuleType = ViewModel.RadarInstellingen.ModuleType
            };

            // Holds the distinct year;month keys of the values, built as Year + ";" + Month with
            // no padding, so March gives a key ending in ";3". These keys later choose the month
            // folders the tiles go into.
            List<string> maanden = new List<string>();

            using (XmlWriter writer = XmlWriter.Create(Path.Combine(BuiPad, NieuweBui.Gemeente + "_" + NieuweBui.Locatie + "_" + NieuweBui.Datum.Replace("/", "").Replace(":", "").Replace(" ", "") + ".valnemex")))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("bui");
                writer.WriteAttributeString("gemeente", NieuweBui.Gemeente);
                writer.WriteAttributeString("locatie", NieuweBui.Locatie);
                writer.WriteAttributeString("datum", NieuweBui.Datum);
                writer.WriteAttributeString("modulenaam", NieuweBui.ModuleNaam);
                writer.WriteAttributeString("moduletype", NieuweBui.ModuleType);

                // Coordinates are kept as the strings from RadarInstellingen and written
                // unchanged; they are parsed only for the projection below.
                NieuweBui.Breedtegraad = ViewModel.RadarInstellingen.Breedtegraad;
                NieuweBui.Lengtegraad = ViewModel.RadarInstellingen.Lengtegraad;
                writer.WriteAttributeString("breedtegraad", NieuweBui.Breedtegraad);
                writer.WriteAttributeString("lengtegraad", NieuweBui.Lengtegraad);

                double neerslag = 0;

                // Each value becomes one neerslag element with its time and its value in invariant
                // culture, so the file reads back the same whatever the decimal separator; the sum
                // is collected on the way.
                foreach (RegenmeterWaarde waarde in ViewModel.RadarInstellingen.RegenmeterWaarden)
                {
                    if (!maanden.Contains(waarde.Datum.Year + ";" + waarde.Datum.Month))
                    {
                        maanden.Add(waarde.Datum.Year + ";" + waarde.Datum.Month);
                    }

                    neerslag += waarde.Neerslag;

                    writer.WriteStartElement("neerslag");
                    writer.WriteAttributeString("datum", waarde.Datum.ToString("yyyyMMdd HH:mm"));
                    writer.WriteAttributeString("waarde", waarde.Neerslag.ToString(CultureInfo.InvariantCulture));
                    writer.WriteEndElement();
                }

                // The event ends five minutes after the last value, so each value counts as one
                // 5-minute step. Values from 10:00 to 11:55 give 10:00 to 12:00 and Duur 2.
                // Math.Round rounds a half to the even neighbour, so 2.5 hours would give 2.
                NieuweBui.DatumBegin = ViewModel.RadarInstellingen.RegenmeterWaarden.FirstOrDefault().Datum;
                NieuweBui.DatumEind = ViewModel.RadarInstellingen.RegenmeterWaarden.LastOrDefault().Datum.AddMinutes(5);
                // The total, divided by 10000, is kept only on the object; the file holds just the
                // single values.
                NieuweBui.Neerslag = neerslag / 10000;
                NieuweBui.Duur = (int)Math.Round((NieuweBui.DatumEind - NieuweBui.DatumBegin).TotalHours);

                // The list change goes through the Dispatcher; called from this UI event, Invoke
                // runs it at once.
                Dispatcher.Invoke(() =>
                {
                    ViewModel.Buien.Add(NieuweBui);
                });

                writer.WriteEndElement();
                writer.WriteEndDocument();

                // Source is WGS 84 latitude and longitude; the target is the stereographic
                // projection described by the Proj4 string.
                ProjectionInfo pStart = new ProjectionInfo();
                pStart = KnownCoordinateSystems.Geographic.World.WGS1984;
                ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

                double lat = 0;
                double lon = 0;

                // A coordinate that does not parse leaves 0 in lat or lon, and the point is
                // projected from there.
                Double.TryParse(ViewModel.RadarInstellingen.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lat);
                Double.TryParse(ViewModel.RadarInstellingen.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lon);

                // ReprojectPoints takes x before y, hence longitude first, and overwrites xy in
                // place with the projected x and y; z is the height array it requires.
                double[] xy = { lon, lat };
                double[] z = { 0 };
                Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);

                // Appends the months, the input coordinates and the projected values to the log at
                // LogPad, one line each.
                using (StreamWriter sw = File.AppendText(LogPad))
                {
                    sw.WriteLine("regenmeter opslaan (maanden: " + string.Join(",", maanden.ToArray()) + ")");
                    sw.WriteLine("regenmeter opslaan (coordinaten: " + lat.ToString(CultureInfo.InvariantCulture) + "," + lon.ToString(CultureInfo.InvariantCulture) + ")");
                    sw.WriteLine("regenmeter opslaan (vakken: " + xy[0].ToString(CultureInfo.InvariantCulture) + "," + xy[1].ToString(CultureInfo.InvariantCulture) + ")");
                }

                // r is the width of the tile square: (r - 1) / 2 = 7 cells on each side of the
                // centre cell, so 15 × 15 = 225 tiles per month.
                int r = 15;

                // Rows come from the projected y with 3650 added and the absolute value taken,
                // columns from the projected x, each floored to a whole cell. A shifted y of 100.4
                // and an x of 20.9 give rows 93 to 107 and columns 13 to 27.
                for (int i = (int)Math.Floor(Math.Abs(xy[1] + 3650)) - ((r - 1) / 2); i <= Math.Floor(Math.Abs(xy[1] + 3650)) + ((r - 1) / 2); i++)
                {
                    for (int j = (int)Math.Floor(xy[0]) - ((r - 1) / 2); j <= Math.Floor(xy[0]) + ((r - 1) / 2); j++)
                    {
                        // Tile names are row_column, for instance 93_13, the same form as the
                        // downloaded .txt files.
                        string naam = i.ToString() + "_" + j.ToString();

                        // Every tile is fetched once for each month the event touches, into
                        // _data/year/month.
                        foreach (string maand in maanden)
                        {
                            string[] parts = maand.Split(';');

                            if (!Directory.Exists(Path.Combine(DataPad, parts[0])))
                            {
                                Directory.CreateDirectory(Path.Combine(DataPad, parts[0]));
                            }

                            if (!Directory.Exists(Path.Combine(DataPad, parts[0], parts[1])))
                            {
                                Directory.CreateDirectory(Path.Combine(DataPad, parts[0], parts[1]));
                            }

                            // Only WebException is caught, so a tile the server lacks or refuses
                            // is skipped and the loops go on; any other error leaves the handler.
                            try
                            {
                                // A tile already on disk is not downloaded again, so saving events
                                // in the same area reuses earlier files.
                                if (!File.Exists(Path.Combine(DataPad, parts[0], parts[1], naam + ".txt")))
                                {
                                    // With Proxy set to null, WebClient connects directly rather
                                    // than through the system proxy.
                                    using (var client = new WebClient { Proxy = null })
                                    {
                                        client.DownloadFile("http://neerslagdata.example/radar25/" + parts[0] + "/" + parts[1] + "/" + naam + ".txt", Path.Combine(DataPad, parts[0], parts[1], naam + ".txt"));
                                    }
                                }
                            }
                            catch (WebException)
                            {

                            }
                        }
                    }
                }

                // After the downloads the window switches to the archive tab with the Buien list
                // selected.
                Menu.SelectedItem = Archief;
                ArchiefControl.SelectedItem = Buien;

                // Lists only events inside the current Buien map view. A LocationRect built from
                // one Location is a one-point rectangle, so Intersects tests whether that point
                // lies in the view.
                BuienTabel.ItemsSource = new ObservableCollection<Bui>(from Bui Parameter in ViewModel.Buien where BuienKaart.BoundingRectangle.Intersects(new LocationRect(new List<Location>() { Parameter.Location })) select Parameter);

                BuienTekenen();

                // Opens the _buien folder through the shell.
                Process.Start(Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_buien"));
            }
        }

        /// <summary>
        /// Loads every .valnemex file in _radar into ViewModel.RadarGebeurtenissen, then fills the
        /// event table. Files are only added and never matched against the list, so calling this
        /// twice lists each event twice.
        /// </summary>
        private void RadarGebeurtenissenInlezen()
        {
            string RadarPad = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_radar");

            // Without a _radar folder nothing is read, but the table is still refreshed from what
            // the list already holds.
            if (Directory.Exists(RadarPad))
            {
                foreach (string RadarPath in Directory.GetFiles(RadarPad))
                {
                    // The extension test is case-sensitive, so files ending in .VALNEMEX are
                    // passed over.
                    if (Path.GetExtension(RadarPath).Equals(".valnemex"))
                    {
                        RadarGebeurtenis RadarGebeurtenis = new RadarGebeurtenis();

                        XmlDocument NIODocument = new XmlDocument();

                        // Malformed files and files without a radar element or one of its
                        // attributes throw here and are skipped, so one bad file does not stop the
                        // rest from loading.
                        try
                        {
                            NIODocument.Load(RadarPath);
                            // XPath //radar takes the first radar element in the file, which is
                            // the root element RadarOpslaan writes.
                            var RadarXml = NIODocument.SelectSingleNode("//radar");

                            RadarGebeurtenis.Breedtegraad = RadarXml.Attributes["breedtegraad"].Value;
                            RadarGebeurtenis.Lengtegraad = RadarXml.Attributes["lengtegraad"].Value;

                            DateTime DatumBegin = new DateTime();
                            DateTime DatumEind = new DateTime();

                            // Dates use the same yyyyMMdd HH:mm form RadarOpslaan writes. A value
                            // that does not match leaves DateTime.MinValue rather than throwing.
                            DateTime.TryParseExact(RadarXml.Attributes["datum_begin"].Value, "yyyyMMdd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out DatumBegin);
                            DateTime.TryParseExact(RadarXml.Attributes["datum_eind"].Value, "yyyyMMdd HH:mm", CultureInfo.CurrentCulture, DateTimeStyles.None, out DatumEind);

                            RadarGebeurtenis.DatumBegin = DatumBegin;
                            RadarGebeurtenis.DatumEind = DatumEind;

                            double neerslag = 0;
                            // The file holds the undivided sum, so dividing by 10000 here gives
                            // the same Neerslag that RadarOpslaan set before writing; an
                            // unparsable value counts as 0.
                            double.TryParse(RadarXml.Attributes["neerslag"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslag);

                            RadarGebeurtenis.Neerslag = neerslag / 10000;
                            // Duur is rounded to whole hours: 09:00 to 12:30 gives 3.5, which
                            // Math.Round turns into 4 as the even neighbour.
                            RadarGebeurtenis.Duur = (int)Math.Round((RadarGebeurtenis.DatumEind - RadarGebeurtenis.DatumBegin).TotalHours);

                            ViewModel.RadarGebeurtenissen.Add(RadarGebeurtenis);
                        }
                        catch
                        {

                        }
                    }
                }
            }

            // The table shows the loaded events that fall inside the current radar events map
            // view.
            GebeurtenissenTabel.ItemsSource = new ObservableCollection<RadarGebeurtenis>(from RadarGebeurtenis Parameter in ViewModel.RadarGebeurtenissen where RadarGebeurtenissenKaart.BoundingRectangle.Intersects(new LocationRect(new List<Location>() { Parameter.Location })) select Parameter);
        }

        /// <summary>
        /// Opens a clicked event in four steps. It counts the use in settings, shows the event's
        /// Logboek window, loads the matching radar file, and runs a radar search once the
        /// Radarmetingen tab is showing.
        /// </summary>
        private void RadarGebeurtenisSelecteren(object sender, MouseButtonEventArgs e)
        {
            Settings.Default.AantalArchief++;

            // Marking the click handled stops it from routing any further.
            e.Handled = true;

            var row = sender as DataGridRow;
            row.GetIndex();

            // The event is taken from the table's selection, not from the clicked row.
            RadarGebeurtenis RadarGebeurtenis = GebeurtenissenTabel.SelectedItem as RadarGebeurtenis;

            // At most one Logboek window is open: a previous one is closed and dropped before the
            // new one is made.
            if (Logboek != null)
            {
                Logboek.Close();
                Logboek = null;
            }

            Logboek = new Logboek(RadarGebeurtenis);
            // The Logboek shares this window's DataContext, so it sees the same view model.
            Logboek.DataContext = DataContext;
            Logboek.Show();

            // Rebuilds the name breedtegraad_lengtegraad_ plus the begin time as yyyyMMddHHmmss,
            // the same name RadarOpslaan writes. A file is found only if the coordinate strings
            // and begin time match those used when saving.
            BestandOpenen(Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_radar", RadarGebeurtenis.Breedtegraad + "_" + RadarGebeurtenis.Lengtegraad + "_" + RadarGebeurtenis.DatumBegin.ToString("yyyyMMddHHmmss") + ".valnemex"));

            Dispatcher.Invoke((Action)delegate ()
            {
                Menu.SelectedItem = Radarmetingen;
            });

            // RadarZoeken is queued at Loaded priority, so it runs after the tab switch above has
            // been laid out rather than inside this click.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                RadarZoeken(this, new EventArgs());
            }));
        }

        /// <summary>
        /// Saves one radar grid cell's precipitation as a radar event file under _radar and fetches
        /// the surrounding tiles into _data, in the same steps as RegenmeterOpslaan.
        /// </summary>
        private void RadarOpslaan(object sender, RoutedEventArgs e)
        {
            string DataPad = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_data");
            string RadarPad = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_radar");

            if (!Directory.Exists(DataPad))
            {
                Directory.CreateDirectory(DataPad);
            }

            if (!Directory.Exists(RadarPad))
            {
                Directory.CreateDirectory(RadarPad);
            }

            RadarGebeurtenis RadarGebeurtenis = new RadarGebeurtenis
            {
                Breedtegraad = ViewModel.RadarInstellingen.Breedtegraad,
                Lengtegraad = ViewModel.RadarInstellingen.Lengtegraad,
                DatumBegin = ViewModel.RadarInstellingen.DatumBegin,
                DatumEind = ViewModel.RadarInstellingen.DatumEind
            };

            List<string> maanden = new List<string>();


            // Raster is the grid width d, and i is the index of the middle cell in a row-major d ×
            // d list. For d = 5, i = 2 × 5 + 2 = 12, the centre of 25 cells. An unparsable Raster
            // gives d = 0, and since -1 / 2 is 0 in integer division, i = 0.
            int d = 0;
            int.TryParse(ViewModel.RadarInstellingen.Raster, out d);
            int i = ((d - 1) / 2) * d + ((d - 1) / 2);

            // Value times are counted from midnight of the begin day, not from the begin time
            // itself.
            DateTime DatumNeerslag = new DateTime(RadarGebeurtenis.DatumBegin.Year, RadarGebeurtenis.DatumBegin.Month, RadarGebeurtenis.DatumBegin.Day);

            // The name is breedtegraad_lengtegraad_ plus the begin time as yyyyMMddHHmmss;
            // RadarGebeurtenisSelecteren rebuilds this name to open the file.
            using (XmlWriter writer = XmlWriter.Create(Path.Combine(RadarPad, RadarGebeurtenis.Breedtegraad + "_" + RadarGebeurtenis.Lengtegraad + "_" + RadarGebeurtenis.DatumBegin.ToString("yyyyMMddHHmmss") + ".valnemex")))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("radar");
                writer.WriteAttributeString("datum_begin", RadarGebeurtenis.DatumBegin.ToString("yyyyMMdd HH:mm"));
                writer.WriteAttributeString("datum_eind", RadarGebeurtenis.DatumEind.ToString("yyyyMMdd HH:mm"));
                writer.WriteAttributeString("breedtegraad", RadarGebeurtenis.Breedtegraad);
                writer.WriteAttributeString("lengtegraad", RadarGebeurtenis.Lengtegraad);

                double neerslag = 0;

                // Each value of the middle cell counts as one 5-minute step. The clock moves
                // before the value is counted, so the first value falls at 00:05. Two days of
                // values, 576 of them, end at midnight after the second day, and each month passed
                // on the way adds a key.
                foreach (double waarde in ViewModel.RadarInstellingen.RadarVakken[i].Neerslagen)
                {
                    DatumNeerslag = DatumNeerslag.AddMinutes(5);

                    if (!maanden.Contains(DatumNeerslag.Year + ";" + DatumNeerslag.Month))
                    {
                        maanden.Add(DatumNeerslag.Year + ";" + DatumNeerslag.Month);
                    }

                    neerslag += waarde;
                }

                // Neerslag keeps the sum divided by 10000, while the file gets the undivided sum,
                // which RadarGebeurtenissenInlezen divides on load. Duur here keeps fractional
                // hours from the chosen begin and end, not from the number of values.
                RadarGebeurtenis.Neerslag = neerslag / 10000;
                RadarGebeurtenis.Duur = (RadarGebeurtenis.DatumEind - RadarGebeurtenis.DatumBegin).TotalHours;

                writer.WriteAttributeString("neerslag", neerslag.ToString(CultureInfo.InvariantCulture));

                Dispatcher.Invoke(() =>
                {
                    ViewModel.RadarGebeurtenissen.Add(RadarGebeurtenis);
                });

                writer.WriteEndElement();
                writer.WriteEndDocument();

                // From here the steps match RegenmeterOpslaan: project the point, log it, and
                // fetch the 15 × 15 tiles for each month.
                ProjectionInfo pStart = new ProjectionInfo();
                pStart = KnownCoordinateSystems.Geographic.World.WGS1984;
                ProjectionInfo pEnd = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

                double lat = 0;
                double lon = 0;

                Double.TryParse(ViewModel.RadarInstellingen.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lat);
                Double.TryParse(ViewModel.RadarInstellingen.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out lon);

                double[] xy = { lon, lat };
                double[] z = { 0 };
                Reproject.ReprojectPoints(xy, z, pStart, pEnd, 0, 1);

                using (StreamWriter sw = File.AppendText(LogPad))
                {
                    sw.WriteLine("radar opslaan (maanden: " + string.Join(",", maanden.ToArray()) + ")");
                    sw.WriteLine("radar opslaan (coordinaten: " + lat.ToString(CultureInfo.InvariantCulture) + "," + lon.ToString(CultureInfo.InvariantCulture) + ")");
                    sw.WriteLine("radar opslaan (vakken: " + xy[0].ToString(CultureInfo.InvariantCulture) + "," + xy[1].ToString(CultureInfo.InvariantCulture) + ")");
                }

                int r = 15;

                // i is reused: its meaning as the middle cell index ends here and it becomes the
                // tile row.
                for (i = (int)Math.Floor(Math.Abs(xy[1] + 3650)) - ((r - 1) / 2); i <= Math.Floor(Math.Abs(xy[1] + 3650)) + ((r - 1) / 2); i++)
                {
                    for (int j = (int)Math.Floor(xy[0]) - ((r - 1) / 2); j <= Math.Floor(xy[0]) + ((r - 1) / 2); j++)
                    {
                        string naam = i.ToString() + "_" + j.ToString();

                        foreach (string maand in maanden)
                        {
                            string[] parts = maand.Split(';');

                            if (!Directory.Exists(Path.Combine(DataPad, parts[0])))
                            {
                                Directory.CreateDirectory(Path.Combine(DataPad, parts[0]));
                            }

                            if (!Directory.Exists(Path.Combine(DataPad, parts[0], parts[1])))
                            {
                                Directory.CreateDirectory(Path.Combine(DataPad, parts[0], parts[1]));
                            }

                            try
                            {
                                if (!File.Exists(Path.Combine(DataPad, parts[0], parts[1], naam + ".txt")))
                                {
                                    using (var client = new WebClient { Proxy = null })
                                    {
                                        client.DownloadFile("http://neerslagdata.example/radar25/" + parts[0] + "/" + parts[1] + "/" + naam + ".txt", Path.Combine(DataPad, parts[0], parts[1], naam + ".txt"));
                                    }
                                }
                            }
                            catch (WebException)
                            {

                            }
                        }
                    }
                }

                // This time the archive tab opens on Gebeurtenissen, and the events table is
                // refiltered to the map view.
                Menu.SelectedItem = Archief;
                ArchiefControl.SelectedItem = Gebeurtenissen;

                GebeurtenissenTabel.ItemsSource = new ObservableCollection<RadarGebeurtenis>(from RadarGebeurtenis Parameter in ViewModel.RadarGebeurtenissen where RadarGebeurtenissenKaart.BoundingRectangle.Intersects(new LocationRect(new List<Location>() { Parameter.Location })) select Parameter);

                RadarGebeurtenissenTekenen();

                // Opens the _radar folder through the shell.
                Process.Start(Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_radar"));
            }
        }

        /// <summary>
        /// Redraws every radar event as a dot on RadarGebeurtenissenLaag, above a white sheet at
        /// 0.6 opacity that fades the map underneath.
        /// </summary>
        private void RadarGebeurtenissenTekenen()
        {
            // Clearing first makes each call rebuild the layer from the whole list, so dots are
            // not stacked twice.
            RadarGebeurtenissenLaag.Children.Clear();

            Rectangle witvak = new Rectangle
            {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                Fill = Brushes.White,
                Opacity = 0.6
            };
            // The sheet has ZIndex 0. The dots are added later without a ZIndex, which also leaves
            // them at 0, and at equal ZIndex later children are drawn on top.
            Panel.SetZIndex(witvak, 0);
            RadarGebeurtenissenLaag.Children.Add(witvak);

            foreach (var RadarGebeurtenis in ViewModel.RadarGebeurtenissen)
            {
                Dispatcher.Invoke((Action)delegate ()
                {
                    Ellipse radarvak = new Ellipse
                    {
                        Height = 12.5,
                        Width = 12.5
                    };

                    // The fill comes from HistogramKleurConverter, fed with the legend and the
                    // event's total. The legend is a path on the inherited DataContext, so a
                    // changed legend recolours the dots. The total is a double boxed as a fixed
                    // Source when the dot is made, so later changes to Neerslag show only after
                    // the next redraw.
                    var multiBinding = new MultiBinding()
                    {
                        Converter = new HistogramKleurConverter(),
                        Mode = BindingMode.OneWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    };
                    multiBinding.Bindings.Add(new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath("RadarInstellingen.Legenda"),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                    multiBinding.Bindings.Add(new System.Windows.Data.Binding()
                    {
                        Source = RadarGebeurtenis.Neerslag
                    });
                    radarvak.SetBinding(Shape.FillProperty, multiBinding);

                    // Unparsable coordinates give 0 and put the dot at latitude 0, longitude 0.
                    double.TryParse(RadarGebeurtenis.Breedtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out double lat);
                    double.TryParse(RadarGebeurtenis.Lengtegraad, NumberStyles.Any, CultureInfo.InvariantCulture, out double lon);
                    RadarGebeurtenissenLaag.AddChild(radarvak, new Location()
                    {
                        Latitude = lat,
                        Longitude = lon
                    });
                });
            }
        }

        /// <summary>
        /// After each map view change, the Buien table is rebuilt from the full list with only the
        /// events inside the new view. The rebuild is queued at Loaded priority, behind pending
        /// layout.
        /// </summary>
        private void BuienKaartZoom(object sender, MapEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                BuienTabel.ItemsSource = new ObservableCollection<Bui>(from Bui Parameter in ViewModel.Buien where BuienKaart.BoundingRectangle.Intersects(new LocationRect(new List<Location>() { Parameter.Location })) select Parameter);
            }));
        }

        /// <summary>
        /// Applies the same filter once the map has loaded, so the table starts out matching the
        /// first view.
        /// </summary>
        private void BuienKaartLoaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                BuienTabel.ItemsSource = new ObservableCollection<Bui>(from Bui Parameter in ViewModel.Buien where BuienKaart.BoundingRectangle.Intersects(new LocationRect(new List<Location>() { Parameter.Location })) select Parameter);
            }));
        }

        /// <summary>
        /// The radar events table is refiltered at once in the handler, not queued as for the Buien
        /// map.
        /// </summary>
        private void GebeurtenissenKaartZoom(object sender, MapEventArgs e)
        {
            GebeurtenissenTabel.ItemsSource = new ObservableCollection<RadarGebeurtenis>(from RadarGebeurtenis Parameter in ViewModel.RadarGebeurtenissen where RadarGebeurtenissenKaart.BoundingRectangle.Intersects(new LocationRect(new List<Location>() { Parameter.Location })) select Parameter);
        }

        private void GebeurtenissenKaartLoaded(object sender, RoutedEventArgs e)
        {
            GebeurtenissenTabel.ItemsSource = new ObservableCollection<RadarGebeurtenis>(from RadarGebeurtenis Parameter in ViewModel.RadarGebeurtenissen where RadarGebeurtenissenKaart.BoundingRectangle.Intersects(new LocationRect(new List<Location>() { Parameter.Location })) select Parameter);
        }

        #endregion

        #region | netatmo event-handlers |

        /// <summary>
        /// Gets a first Netatmo token with the password grant, using the e-mail, password, client
        /// id and secret from Instellingen; only e-mail and password are URL-encoded in the form
        /// body. The reply replaces ViewModel.NetatmoAuth. When it yields an object, Datum is set
        /// to now, the moment NetatmoLaden counts expiry from.
        /// </summary>
        private void NetatmoAuthenticatie()
        {
            string netatmoEmail = ViewModel.Instellingen.NetatmoEmail;
            string netatmoWachtwoord = ViewModel.Instellingen.NetatmoWachtwoord;
            string netatmoID = ViewModel.Instellingen.NetatmoID;
            string netatmoSecret = ViewModel.Instellingen.NetatmoSecret;

            var client = new RestClient("https://api.netatmo.com/oauth2/token");
            var request = new RestRequest(Method.POST);
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("content-type", "application/x-www-form-urlencoded");
            request.AddParameter("application/x-www-form-urlencoded", "grant_type=password&client_id=" + netatmoID + "&client_secret=" + netatmoSecret + "&username=" + WebUtility.UrlEncode(netatmoEmail) + "&password=" + WebUtility.UrlEncode(netatmoWachtwoord), ParameterType.RequestBody);
            var response = client.Execute(request);

            ViewModel.NetatmoAuth = JsonConvert.DeserializeObject<NetatmoAuth>(response.Content);

            if (ViewModel.NetatmoAuth != null)
            {
                ViewModel.NetatmoAuth.Datum = DateTime.Now;
            }
        }

        /// <summary>
        /// Trades the stored refresh_token for a new token set with the refresh_token grant. It
        /// needs an existing NetatmoAuth, replaces the whole object and restamps Datum, so the next
        /// expiry check counts from this call.
        /// </summary>
        public void NetatmoVerversen()
        {
            string netatmoID = ViewModel.Instellingen.NetatmoID;
            string netatmoSecret = ViewModel.Instellingen.NetatmoSecret;

            var client = new RestClient("https://api.netatmo.com/oauth2/token");
            var request = new RestRequest(Method.POST);
            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("content-type", "application/x-www-form-urlencoded");
            request.AddParameter("application/x-www-form-urlencoded", "grant_type=refresh_token&refresh_token=" + ViewModel.NetatmoAuth.refresh_token + "&client_id=" + netatmoID + "&client_secret=" + netatmoSecret, ParameterType.RequestBody);
            var response = client.Execute(request);

            ViewModel.NetatmoAuth = JsonConvert.DeserializeObject<NetatmoAuth>(response.Content);
            ViewModel.NetatmoAuth.Datum = DateTime.Now;
        }

        /// <summary>
        /// Starts a Netatmo station search. It counts the use, clears earlier stations and errors,
        /// makes sure a token is current, shows a progress dialog, then runs NetatmoZoeken on a
        /// BackgroundWorker with NetatmoZoekenCompleet as the finish.
        /// </summary>
        private async void NetatmoLaden(object sender, RoutedEventArgs e)
        {
            Settings.Default.AantalNetatmo++;

            ViewModel.NetatmoStations.Clear();
            NetatmoError = string.Empty;

            try
            {
                if (ViewModel.NetatmoAuth == null)
                {
                    NetatmoAuthenticatie();
                }
                else
                {
                    // A token counts as expired expires_in seconds after Datum. With expires_in
                    // 10800, a search more than three hours after the token was fetched refreshes
                    // it first. An unparsable expires_in gives 0, so every search refreshes.
                    double.TryParse(ViewModel.NetatmoAuth.expires_in, NumberStyles.Any, CultureInfo.InvariantCulture, out double seconden);

                    if (DateTime.Now > ViewModel.NetatmoAuth.Datum.AddSeconds(seconden))
                    {
                        NetatmoVerversen();
                    }
                }
            }
            catch (Exception)
            {
                // A failed login does not stop the search. The message is kept, NetatmoZoeken does
                // not overwrite it, and NetatmoZoekenCompleet shows it.
                NetatmoError = "Netatmo authenticatie mislukt.";
            }

            // The dialog must exist before the worker starts, because NetatmoZoeken reports
            // progress on it.
            VoortgangsDialoog = await ShowProgressMessage("NETATMO STATIONS ZOEKEN", "Bezig met het zoeken van de Netatmo stations.", MessageDialogStyle.Affirmative);

            // WorkerReportsProgress stays off; progress goes straight to the dialog rather than
            // through ReportProgress.
            var backgroundWorker = new BackgroundWorker
            {
                WorkerReportsProgress = false
            };
            backgroundWorker.DoWork += NetatmoZoeken;
            backgroundWorker.RunWorkerCompleted += NetatmoZoekenCompleet;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Asks Netatmo's public data for the rain gauges inside the Netatmo map and, per gauge,
        /// its 5-minute rain for the Duur hours up to Datum. Failures go into NetatmoError.
        /// </summary>
        private void NetatmoZoeken(object sender, DoWorkEventArgs e)
        {
            try
            {
                // This runs on the worker thread, so map properties are read through the
                // Dispatcher.
                LocationRect Gebied = Dispatcher.Invoke(() => NetatmoKaart.BoundingRectangle);
                Location Midden = Dispatcher.Invoke(() => NetatmoKaart.Center);
                // Datum is taken as Western European local time, whatever the machine's own zone,
                // and converted to Unix seconds in UTC. Begin lies Duur hours earlier: Duur 24
                // puts it 86400 seconds before Einde.
                TimeZoneInfo Lokaal = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                long Einde = ToUnixTime(TimeZoneInfo.ConvertTimeToUtc(ViewModel.NetatmoInstellingen.Datum, Lokaal));
                long Begin = Einde - (long)(ViewModel.NetatmoInstellingen.Duur * 3600);

                var client = new RestClient("https://api.netatmo.com/api/getpublicdata");
                var request = new RestRequest(Method.GET);
                request.AddHeader("Authorization", "Bearer " + ViewModel.NetatmoAuth.access_token);
                // The search box is the visible map's bounds, and required_data asks only for
                // stations that report rain.
                request.AddParameter("lat_ne", Gebied.North.ToString(CultureInfo.InvariantCulture));
                request.AddParameter("lon_ne", Gebied.East.ToString(CultureInfo.InvariantCulture));
                request.AddParameter("lat_sw", Gebied.South.ToString(CultureInfo.InvariantCulture));
                request.AddParameter("lon_sw", Gebied.West.ToString(CultureInfo.InvariantCulture));
                request.AddParameter("required_data", "rain");
                // body is read as an array of stations; a reply without one throws and ends the
                // search with an error.
                JArray Stations = (JArray)JObject.Parse(client.Execute(request).Content)["body"];

                int Nummer = 0;
                foreach (JToken Station in Stations)
                {
                    // Progress is the number of stations added so far over all stations returned,
                    // so skipped stations do not move it.
                    VoortgangsDialoog.SetProgress((double)Nummer / Stations.Count);
                    // Of the station's modules, the rain gauge is the one that reports rain.
                    JProperty Module = ((JObject)Station["measures"]).Properties().FirstOrDefault(Parameter => Parameter.Value["rain_timeutc"] != null);
                    if (Module == null)
                    {
                        continue;
                    }
                    // Asks for the gauge's own series over the period. With scale max and optimize
                    // false, the reply body is an object keyed by Unix time, each key holding an
                    // array whose first entry is the rain value.
                    var metingen = new RestRequest(Method.GET);
                    metingen.AddHeader("Authorization", "Bearer " + ViewModel.NetatmoAuth.access_token);
                    metingen.AddParameter("device_id", (string)Station["_id"]);
                    metingen.AddParameter("module_id", Module.Name);
                    metingen.AddParameter("scale", "max");
                    metingen.AddParameter("type", "rain");
                    metingen.AddParameter("date_begin", Begin);
                    metingen.AddParameter("date_end", Einde);
                    metingen.AddParameter("optimize", "false");
                    JObject Waarden = JObject.Parse(new RestClient("https://api.netatmo.com/api/getmeasure").Execute(metingen).Content)["body"] as JObject;
                    // A station with no values in the period is skipped and gets no number.
                    if (Waarden == null || !Waarden.HasValues)
                    {
                        continue;
                    }
                    // Keys are sorted as numbers so the series runs in time order, then each time
                    // is converted back to Western European local time.
                    List<long> Tijden = Waarden.Properties().Select(Parameter => long.Parse(Parameter.Name)).OrderBy(Parameter => Parameter).ToList();
                    ObservableCollection<RegenmeterWaarde> BronWaarden = new ObservableCollection<RegenmeterWaarde>(Tijden.Select(Tijd => new RegenmeterWaarde
                    {
                        Datum = TimeZoneInfo.ConvertTimeFromUtc(FromUnixTime(Tijd), Lokaal),
                        Neerslag = (double)Waarden[Tijd.ToString()][0]
                    }));
                    // Each value covers the time up to the next one; the last one gets five
                    // minutes, as the other importers do.
                    for (int n = 0; n < BronWaarden.Count; n++)
                    {
                        BronWaarden[n].DatumRange = new Itenso.TimePeriod.TimeRange(BronWaarden[n].Datum, n + 1 < BronWaarden.Count ? BronWaarden[n + 1].Datum : BronWaarden[n].Datum.AddMinutes(5), false);
                    }
                    List<double> Reeks = BronWaarden.Select(Parameter => Parameter.Neerslag).ToList();
                    // The largest sum over a window of that many 5-minute values.
                    Func<int, double> Maximum = Aantal => Enumerable.Range(0, Math.Max(1, Reeks.Count - Aantal + 1)).Max(Start => Reeks.Skip(Start).Take(Aantal).Sum());
                    // place.location lists longitude first, then latitude.
                    JArray Plaats = (JArray)Station["place"]["location"];
                    double Breedte = (double)Plaats[1];
                    double Lengte = (double)Plaats[0];
                    // BeginDatum and EindDatum keep the first and last Unix times, and Tijdstap
                    // 300 is the 5-minute step the window counts assume: M15 sums 3 values, M60
                    // 12, M180 36. In Afstand the differences are divided by 360, giving half the
                    // angle in radians. One degree of latitude gives 2 × 6371 × asin(sin 0.5°) ≈
                    // 111.2 km.
                    NetatmoStation NetatmoStation = new NetatmoStation
                    {
                        Nummer = Nummer,
                        ID = (string)Station["_id"],
                        Module = Module.Name,
                        Breedtegraad = Breedte.ToString(CultureInfo.InvariantCulture),
                        Lengtegraad = Lengte.ToString(CultureInfo.InvariantCulture),
                        BeginDatum = (int)Tijden.First(),
                        EindDatum = (int)Tijden.Last(),
                        Tijdstap = 300,
                        BronWaarden = BronWaarden,
                        Neerslag = Reeks.Sum(),
                        M5 = Maximum(1),
                        M15 = Maximum(3),
                        M30 = Maximum(6),
                        M60 = Maximum(12),
                        M120 = Maximum(24),
                        M180 = Maximum(36),
                        // Distance in km to the map centre, on a sphere.
                        Afstand = 6371 * 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((Breedte - Midden.Latitude) * Math.PI / 360), 2) + Math.Cos(Breedte * Math.PI / 180) * Math.Cos(Midden.Latitude * Math.PI / 180) * Math.Pow(Math.Sin((Lengte - Midden.Longitude) * Math.PI / 360), 2)))
                    };
                    // Stations are added through the Dispatcher, so the shared list only changes
                    // on the UI thread while the worker goes on.
                    Dispatcher.Invoke(() => ViewModel.NetatmoStations.Add(NetatmoStation));
                    Nummer++;
                }
            }
            catch (Exception)
            {
                // Any failure ends the loop; stations already added stay, and a login error from
                // NetatmoLaden is not overwritten.
                if (string.IsNullOrEmpty(NetatmoError))
                {
                    NetatmoError = "Netatmo stations zoeken mislukt.";
                }
            }
        }

        /// <summary>
        /// Draws the stations found on the Netatmo map, coloured by their total with the
        /// cumulative legend, after any error has been shown.
        /// </summary>
        private async void NetatmoZoekenCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs when the worker is done. It closes the progress dialog and shows any error
            // before drawing, so the map still shows the stations found before a failure.
            await VoortgangsDialoog.CloseAsync();
            if (!string.IsNullOrEmpty(NetatmoError))
            {
                await ShowMessage("NETATMO STATIONS ZOEKEN", NetatmoError);
            }
            // Only the Ellipse dots from the last search are removed, and other children of
            // NetatmoLaag stay. The list is copied first because the collection cannot change
            // while being enumerated.
            foreach (Ellipse Punt in NetatmoLaag.Children.OfType<Ellipse>().ToList())
            {
                NetatmoLaag.Children.Remove(Punt);
            }
            foreach (NetatmoStation Station in ViewModel.NetatmoStations)
            {
                // The tooltip shows the id and the period total with two decimals. The colour uses
                // CumulatiefLegenda from the inherited DataContext, with the total as a fixed
                // value.
                Ellipse Punt = new Ellipse { Height = 12.5, Width = 12.5, ToolTip = Station.ID + ": " + Station.Neerslag.ToString("F") + " mm" };
                MultiBinding Kleur = new MultiBinding { Converter = new HistogramKleurConverter(), Mode = BindingMode.OneWay };
                Kleur.Bindings.Add(new Binding("RadarInstellingen.CumulatiefLegenda"));
                Kleur.Bindings.Add(new Binding { Source = Station.Neerslag });
                Punt.SetBinding(Shape.FillProperty, Kleur);
                // ZIndex 1 draws the dots above children left at 0.
                Panel.SetZIndex(Punt, 1);
                NetatmoLaag.AddChild(Punt, Station.Location);
            }
        }

        #endregion
    }
}
