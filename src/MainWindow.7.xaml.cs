/*
 * Imports one rain-gauge record from either a semicolon-separated CSV file or an Excel workbook,
 * keeping readings from the first positive rainfall onward as UTC-stamped values. Each reading is
 * spread over the time up to the next reading, and those amounts are summed into five-minute
 * slots. The slots and the station details are written to an XML file under "_buien", and the
 * event is added to the view model on the dispatcher thread. Excel is then closed and released,
 * and the station point is projected to a grid. Radar text files for the cells around that point
 * are fetched into year and month folders under "_data".
 */
using Itenso.TimePeriod;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Xml;
using Action = System.Action;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Bestand is taken as CSV only when its extension is exactly ".csv" (case-sensitive),
        /// otherwise it is opened through Excel. NetatmoGemeente is used only on the Excel path.
        /// </summary>
        void ImporteerBui(string Bestand, string NetatmoGemeente)
        {
            // Excel starts on both paths and is held in the ExcelApplicatie field so the cleanup
            // further down can quit and release it.
            var app = new Microsoft.Office.Interop.Excel.Application();
            app.Visible = false;
            app.DisplayAlerts = false;
            ExcelApplicatie = app;

            string DataDirectory = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_data");
            string BuiDirectory = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_buien");

            if (!Directory.Exists(DataDirectory))
            {
                Directory.CreateDirectory(DataDirectory);
            }

            if (!Directory.Exists(BuiDirectory))
            {
                Directory.CreateDirectory(BuiDirectory);
            }

            Bui NieuweBui = new Bui();

            // Both stay 0 if parsing fails; they feed both the stored attributes and the grid
            // projection at the end.
            double Breedtegraad = 0;
            double Lengtegraad = 0;

            ObservableCollection<RegenmeterWaarde> RegenmeterData = new ObservableCollection<RegenmeterWaarde>();

            if (Path.GetExtension(Bestand).Equals(".csv"))
            {
                using (FileStream stream = File.OpenRead(Bestand))
                using (StreamReader reader = new StreamReader(stream))
                {
                    // The header is six "label;value" lines read in fixed order, with longitude
                    // before latitude, followed by two lines that are skipped; a header line
                    // without ';' throws.
                    string Gemeente = reader.ReadLine().Split(';')[1];
                    string Locatie = reader.ReadLine().Split(';')[1];
                    string ModuleNaam = reader.ReadLine().Split(';')[1];
                    string ModuleType = reader.ReadLine().Split(';')[1];
                    // Commas become dots first because NumberStyles.Any treats a comma as a
                    // thousands separator, so "5,12" would otherwise parse as 512.
                    double.TryParse(reader.ReadLine().Split(';')[1].Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out Lengtegraad);
                    double.TryParse(reader.ReadLine().Split(';')[1].Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out Breedtegraad);
                    reader.ReadLine();
                    reader.ReadLine();

                    NieuweBui = new Bui()
                    {
                        Gemeente = Gemeente,
                        Locatie = Locatie,
                        ModuleNaam = ModuleNaam,
                        ModuleType = ModuleType,
                        Breedtegraad = Breedtegraad.ToString(CultureInfo.InvariantCulture),
                        Lengtegraad = Lengtegraad.ToString(CultureInfo.InvariantCulture),
                    };

                    int Rij = 0;
                    bool StartGevonden = false;
                    // Data rows are "yyyyMMdd;HH:mm;rain". Rows whose date or rain fails to parse
                    // are ignored; rows before the first positive rain are dropped, but every
                    // parsed row after it, zeros included, is kept.
                    while (!reader.EndOfStream)
                    {
                        DateTime Datum = new DateTime();
                        double Neerslag = 0;
                        var BeneluxTijdzone = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");

                        var Waarden = reader.ReadLine().Split(';');
                        if (DateTime.TryParseExact(Waarden[0], "yyyyMMdd", null, DateTimeStyles.None, out Datum) == true && double.TryParse(Waarden[2].Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out Neerslag) == true)
                        {
                            if (Neerslag > 0)
                            {
                                StartGevonden = true;
                            }

                            if (StartGevonden)
                            {
                                int Uur = 0;
                                int Minuut = 0;

                                // The time field must contain a colon; "7:05" gives 7 hours and 5
                                // minutes added to midnight of the parsed date.
                                int.TryParse(Waarden[1].Split(':')[0], out Uur);
                                int.TryParse(Waarden[1].Split(':')[1], out Minuut);

                                Datum = Datum.AddHours(Uur);
                                Datum = Datum.AddMinutes(Minuut);

                                // The first stored row sets the event date, which also names the
                                // file below.
                                if (NieuweBui.Datum == null)
                                {
                                    NieuweBui.Datum = Datum.ToString("yyyy/MM/dd HH:mm:ss");
                                }
                                // The parsed time has unspecified kind and is read as Western
                                // European local time, so 12:00 in summer becomes 10:00 UTC. The
                                // rain value is multiplied by 10000 here and divided back when the
                                // event total is stored.
                                RegenmeterData.Add(new RegenmeterWaarde()
                                {
                                    Datum = TimeZoneInfo.ConvertTimeToUtc(Datum, BeneluxTijdzone),
                                    Neerslag = Neerslag * 10000
                                });
                            }
                        }

                        Rij++;
                    }
                }
            }
            else
            {
                // Werkboek and Sheet are fields, released in the cleanup below; only the first
                // worksheet is read.
                Werkboek = ExcelApplicatie.Workbooks.Open(Bestand);
                Sheet = Werkboek.Worksheets[1];

                Range XlRange = Sheet.UsedRange;
                int Rij = 0;
                int Rijen = XlRange.Rows.Count;
                bool StartGevonden = false;

                // Row 2 holds location in column A, longitude in B, latitude in C, module name in
                // D and module type in E. Cell B4 supplies the event date as raw text. An empty
                // cell makes Value2 null and ToString throws.
                NieuweBui = new Bui()
                {
                    Gemeente = NetatmoGemeente,
                    Locatie = Sheet.Cells[2, 1].Value2.ToString(),
                    Datum = Sheet.Cells[4, 2].Value2.ToString(),
                    ModuleNaam = Sheet.Cells[2, 4].Value2.ToString(),
                    ModuleType = Sheet.Cells[2, 5].Value2.ToString(),
                };

                // Rij starts at 0, so the first two used-range rows are skipped as headers. With
                // Rijen 102, row Rij 52 reports progress 50/100 = 0.5.
                foreach (Range row in XlRange.Rows)
                {
                    if (Rij > 1)
                    {
                        VoortgangsDialoog.SetProgress((Rij - 2) / (double)(Rijen - 2));

                        DateTime Datum = new DateTime();
                        double Neerslag = 0;
                        var BeneluxTijdzone = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");

                        // Column B must match "yyyy/MM/dd HH:mm:ss" and column C must be numeric.
                        // The same start rule as the CSV path applies.
                        if (DateTime.TryParseExact(row.Cells[1, 2].Value2.ToString(CultureInfo.InvariantCulture), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out Datum) && double.TryParse(row.Cells[1, 3].Value2.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Neerslag))
                        {
                            if (Neerslag > 0)
                            {
                                StartGevonden = true;
                            }

                            if (StartGevonden)
                            {
                                RegenmeterData.Add(new RegenmeterWaarde()
                                {
                                    Datum = TimeZoneInfo.ConvertTimeToUtc(Datum, BeneluxTijdzone),
                                    Neerslag = Neerslag * 10000
                                });
                            }
                        }
                    }
                    Rij++;
                }

                double.TryParse(Sheet.Cells[2, 3].Value2.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Breedtegraad);
                double.TryParse(Sheet.Cells[2, 2].Value2.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out Lengtegraad);

                NieuweBui.Breedtegraad = Breedtegraad.ToString(CultureInfo.InvariantCulture);
                NieuweBui.Lengtegraad = Lengtegraad.ToString(CultureInfo.InvariantCulture);
            }

            // Each reading covers the span up to the next reading; readings at 10:00, 10:10 and
            // 10:12 get 10:00-10:10 and 10:10-10:12.
            for (int i = 0; i < RegenmeterData.Count - 1; i++)
            {
                TimeRange DatumRange = new TimeRange(RegenmeterData[i].Datum, RegenmeterData[i + 1].Datum, false);
                RegenmeterData[i].DatumRange = DatumRange;
            }
            // The last reading has no successor, so it gets five minutes (10:12-10:17 in the
            // example). At least one stored reading is needed, because on an empty list
            // LastOrDefault returns null.
            RegenmeterData.LastOrDefault().DatumRange = new TimeRange(RegenmeterData.LastOrDefault().Datum, RegenmeterData.LastOrDefault().Datum.AddMinutes(5), false);

            List<string> GemaakteMappen = new List<string>();

            // The file is named Gemeente_Locatie_Datum with colons stripped; a date written
            // "2021/07/14 13:05:00" becomes "20210714130500".
            using (XmlWriter BuiWriter = XmlWriter.Create(Path.Combine(BuiDirectory, NieuweBui.Gemeente.Replace(":", "") + "_" + NieuweBui.Locatie.Replace(":", "") + "_" + NieuweBui.Datum.Replace("/", "").Replace(":", "").Replace(" ", "") + ".valnemex")))
            {
                BuiWriter.WriteStartDocument();
                BuiWriter.WriteStartElement("bui");
                BuiWriter.WriteAttributeString("gemeente", NieuweBui.Gemeente);
                BuiWriter.WriteAttributeString("locatie", NieuweBui.Locatie);
                BuiWriter.WriteAttributeString("datum", NieuweBui.Datum);
                BuiWriter.WriteAttributeString("modulenaam", NieuweBui.ModuleNaam);
                BuiWriter.WriteAttributeString("moduletype", NieuweBui.ModuleType);
                BuiWriter.WriteAttributeString("breedtegraad", NieuweBui.Breedtegraad);
                BuiWriter.WriteAttributeString("lengtegraad", NieuweBui.Lengtegraad);

                // The first reading time is floored to a five-minute boundary, keeping its UTC
                // kind; 10:07:30 becomes 10:05:00.
                DateTime Datum = RegenmeterData.FirstOrDefault().Datum;
                DateTime BuiBegin = new DateTime(Datum.Ticks - Datum.Ticks % TimeSpan.FromMinutes(5).Ticks, Datum.Kind);
                double TotaalNeerslag = 0;

                NieuweBui.DatumBegin = BuiBegin;
                // Slots are written while their start is before the last reading's time, so a last
                // reading at exactly 10:20 ends the series with the 10:15 slot.
                while (BuiBegin < RegenmeterData.LastOrDefault().Datum)
                {
                    // Collects each distinct UTC "year;month" pair of slot starts, such as
                    // "2021;7" with no zero padding; these pick the download folders later.
                    if (!GemaakteMappen.Contains(BuiBegin.Year + ";" + BuiBegin.Month))
                    {
                        GemaakteMappen.Add(BuiBegin.Year + ";" + BuiBegin.Month);
                    }

                    DateTime BuiEind = BuiBegin.AddMinutes(5);
                    TimeRange RadarRange = new TimeRange(BuiBegin, BuiEind, false);

                    double Neerslag = 0;
                    // Each overlapping reading contributes in proportion to the shared time; a
                    // 10:00-10:10 reading of 2000 gives 2000 × 300 / 600 = 1000 to the 10:05-10:10
                    // slot. Ranges that only touch intersect for zero seconds and add nothing.
                    foreach (var Waarde in RegenmeterData.Where(Parameter => Parameter.DatumRange.OverlapsWith(RadarRange)))
                    {
                        Neerslag = Neerslag + Waarde.Neerslag * Waarde.DatumRange.GetIntersection(RadarRange).Duration.TotalSeconds / Waarde.DatumRange.Duration.TotalSeconds;
                    }
                    TotaalNeerslag = TotaalNeerslag + Neerslag;

                    BuiWriter.WriteStartElement("neerslag");
                    // Slot times are written in UTC.
                    BuiWriter.WriteAttributeString("datum", BuiBegin.ToString("yyyyMMdd HH:mm"));
                    BuiWriter.WriteAttributeString("waarde", Neerslag.ToString(CultureInfo.InvariantCulture));
                    BuiWriter.WriteEndElement();

                    BuiBegin = BuiEind;
                }
                // DatumEind is the first slot boundary at or after the last reading. Duur uses
                // Math.Round's default to-even rounding, so 10:05 to 12:35 (2.5 h) gives 2.
                NieuweBui.DatumEind = BuiBegin;
                NieuweBui.Neerslag = TotaalNeerslag / 10000;
                NieuweBui.Duur = (int)Math.Round((NieuweBui.DatumEind - NieuweBui.DatumBegin).TotalHours);

                // Invoke runs the add on the window's dispatcher and waits for it, so the list is
                // only changed on that thread.
                Dispatcher.Invoke(new Action(() =>
                {
                    ViewModel.Buien.Add(NieuweBui);
                }));

                BuiWriter.WriteEndElement();
                BuiWriter.WriteEndDocument();
            }

            // Workbook and application are closed in separate try blocks, so a failed workbook
            // close does not stop Excel from quitting.
            Sheet = null;

            try
            {
                Werkboek.Close(null, null, null);
                Marshal.ReleaseComObject(Werkboek);
                Werkboek = null;
            }

            catch (Exception)
            {
                // Do nothing
            }

            try
            {
                ExcelApplicatie.Quit();
                Marshal.ReleaseComObject(ExcelApplicatie);
                ExcelApplicatie = null;
            }

            catch (Exception)
            {
                // Do nothing
            }

            // Two collect-and-finalize rounds let remaining COM wrappers release their references
            // so the Excel process can end.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            var Wereldstelsel = new DotSpatial.Projections.ProjectionInfo();
            Wereldstelsel = DotSpatial.Projections.KnownCoordinateSystems.Geographic.World.WGS1984;

            // The target is a polar stereographic projection whose ellipsoid axes are given in
            // kilometres, so projected coordinates come out in kilometres.
            var RadarStelsel = DotSpatial.Projections.ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

            double[] XY = new double[2];
            XY[0] = Lengtegraad;
            XY[1] = Breedtegraad;
            double[] z = new double[1];

            // Reprojects the single point in place; afterwards XY holds projected x and y.
            DotSpatial.Projections.Reproject.ReprojectPoints(XY, z, Wereldstelsel, RadarStelsel, 0, 1);

            // A width of 15 gives offsets -7 to +7 around the centre cell, 225 cells in all; a
            // projected x of 123.4 yields X from 116 to 130.
            int XYBereik = 15;

            int ImportProgress = 0;
            for (int Y = (int)Math.Floor(Math.Abs(XY[1] + 3650)) - (XYBereik - 1) / 2; Y <= Math.Floor(Math.Abs(XY[1] + 3650)) + (XYBereik - 1) / 2; Y++)
            {
                for (int X = (int)Math.Floor(XY[0]) - (XYBereik - 1) / 2; X <= Math.Floor(XY[0]) + (XYBereik - 1) / 2; X++)
                {
                    // Progress runs from 0 to 224/225 across the cells.
                    VoortgangsDialoog.SetProgress(ImportProgress / (double)(XYBereik * XYBereik));
                    // The try wraps the whole month loop, so a WebException skips the remaining
                    // months of this cell and moves on to the next cell.
                    try
                    {
                        // Cells are named "Y_X", the same name under every year/month folder.
                        string Bestandsnaam = Y.ToString() + "_" + X.ToString();

                        foreach (string Datum in GemaakteMappen)
                        {
                            string[] DatumOpgesplitst = Datum.Split(';');

                            if (!Directory.Exists(Path.Combine(DataDirectory, DatumOpgesplitst[0])))
                            {
                                Directory.CreateDirectory(Path.Combine(DataDirectory, DatumOpgesplitst[0]));
                            }

                            if (!Directory.Exists(Path.Combine(DataDirectory, DatumOpgesplitst[0], DatumOpgesplitst[1])))
                            {
                                Directory.CreateDirectory(Path.Combine(DataDirectory, DatumOpgesplitst[0], DatumOpgesplitst[1]));
                            }

                            // Files already present are not downloaded again, so repeated imports
                            // over the same months only fetch missing cells.
                            if (!File.Exists(Path.Combine(DataDirectory, DatumOpgesplitst[0], DatumOpgesplitst[1], Bestandsnaam + ".txt")))
                            {
                                // Setting Proxy to null makes WebClient connect directly rather
                                // than through the system proxy.
                                using (WebClient Client = new WebClient { Proxy = null })
                                {
                                    Client.DownloadFile("http://neerslagdata.example/radar25/" + DatumOpgesplitst[0] + "/" + DatumOpgesplitst[1] + "/" + Bestandsnaam + ".txt", Path.Combine(DataDirectory, DatumOpgesplitst[0], DatumOpgesplitst[1], Bestandsnaam + ".txt"));
                                }
                            }
                        }
                    }
                    catch (WebException)
                    {
                        // Kan iets niet downloaden, maar moet gewoon doorgaan met de rest van de mappen.
                    }
                    // Counted whether or not the downloads for this cell succeeded, so the
                    // progress still reaches the end.
                    ImportProgress++;
                }
            }
        }
    }
}
