/*
 * Reads radar count files for each active Gemeente, one file per Histogram, and turns them into
 * precipitation groups and a shared overview. Phase one works per Histogram: each file line
 * becomes an event tied to a radar cell. The events are ranked by Neerslag, then clustered per
 * Gemeente into time windows, with threshold counters split over Bebouwd and other cells. Phase
 * two folds those windows into RadarInstellingen.HistogramGebeurtenisOverzicht, longest interval
 * first, so that shorter intervals adjust the counters and bounds of an overlapping entry.
 * HistogramOverzicht and HistogramGemeenten keep their content from one Gemeente to the next, so
 * later steps deduplicate or filter by Gemeente. Changes to HistogramGemeenten run through the
 * window's Dispatcher, and progress goes to VoortgangsDialoog.
 */
using Xceed.Wpf.Toolkit;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.ComponentModel;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Threading;

namespace ValneMex
{
    public partial class MainWindow : MetroWindow
    {
        #region Startup

        /// <summary>
        /// Laadt de radartellingen uit de histogrambestanden per gemeente
        /// </summary>
        private void HistogramLaden(object sender, DoWorkEventArgs e)
        {
            #region Variabelen

            // The signature matches a BackgroundWorker DoWork handler. Only Gemeenten that are
            // Actief and not Getekend are handled, and ToList takes a snapshot of them before the
            // loop starts.
            List<Gemeente> Gemeenten = ViewModel.Gemeenten.Where(
                Parameter => Parameter.Actief && !Parameter.Getekend).ToList();

            #endregion
            #region Code

            // Each Gemeente goes through two phases. First every Histogram file for it is read and
            // grouped. Then its groups are folded into the overview. The second phase reads
            // HistogramGemeenten of all histograms, so it must follow the complete first phase for
            // this Gemeente.
            foreach (Gemeente Gemeente in Gemeenten)
            {
                // Each Histogram gives a folder name (Code) and a window length in minutes
                // (Minuten). Its HistogramOverzicht and HistogramGemeenten are not cleared in this
                // method, so while the second Gemeente is handled they still hold what the first
                // one added.
                foreach (Histogram Histogram in ViewModel.RadarInstellingen.Histogrammen)
                {
                    // The message is set once per Histogram and Gemeente, before the file check,
                    // so it also changes when the file turns out to be missing.
                    VoortgangsDialoog.SetMessage("Bezig met het laden van de radartellingen." + Environment.NewLine + 
                        Environment.NewLine + "Huidige bestand: " + Histogram.Code + ".dat");

                    // Files sit under the application base directory as histogram, then the
                    // Histogram Code, then the CBS value with .dat. For example, Code A and CBS 42
                    // give histogram\A\42.dat.
                    string PadHistogram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                        "histogram", Histogram.Code, Gemeente.CBS + ".dat");
                    // A missing file is skipped without error. The ranking and grouping for this
                    // Histogram are skipped with it, because they sit inside this block.
                    if (File.Exists(PadHistogram))
                    {
                        // Teller counts the lines read from this file and serves only the progress
                        // fraction.
                        int Teller = 0;
                        // Max is the line count, read once in full so the fraction below can be
                        // computed while streaming. For an empty file the while loop never runs,
                        // so Teller / Max is never evaluated with Max at zero.
                        int Max = File.ReadAllLines(PadHistogram).Length;
                        // The file is read a second time, line by line, for the actual parsing.
                        using (StreamReader SR = new StreamReader(PadHistogram))
                        {
                            while (!SR.EndOfStream)
                            {
                                // Progress restarts at 0 for every file. Because it is set before
                                // Teller is raised, it ends at (Max - 1) / Max: with 4 lines it
                                // shows 0, 0.25, 0.5 and 0.75.
                                VoortgangsDialoog.SetProgress((double)Teller / Max);
                                string Regel = SR.ReadLine();
                                // Each line is read as date;X;Y;Neerslag, and fields after the
                                // fourth are ignored. A line with fewer than four fields makes
                                // Spl[3] throw an IndexOutOfRangeException out of this method.
                                string[] Spl = Regel.Split(';');
                                double Neerslag = 0;
                                // The comma becomes a dot before parsing with the invariant
                                // culture, so 12,5 and 12.5 both give 12.5. Without that step,
                                // NumberStyles.Any allows thousands separators and 12,5 would be
                                // read as 125. On failure Neerslag stays 0, which passes no
                                // threshold.
                                double.TryParse(Spl[3].Replace(',', '.'), NumberStyles.Any,
                                    CultureInfo.InvariantCulture, out Neerslag);
                                DateTime Datum = new DateTime();
                                // The date must be twelve digits in yyyyMMddHHmm order. On failure
                                // Datum becomes DateTime.MinValue, and the line is still kept if
                                // its cell is found.
                                DateTime.TryParseExact(Spl[0], "yyyyMMddHHmm", null, DateTimeStyles.None, out Datum);
                                double X;
                                double Y;
                                // X and Y are parsed with the invariant culture, so a dot is the
                                // decimal point. Values that fail to parse become 0 and are
                                // matched against cells like any other coordinate.
                                double.TryParse(Spl[1], NumberStyles.Any, CultureInfo.InvariantCulture, out X);
                                double.TryParse(Spl[2], NumberStyles.Any, CultureInfo.InvariantCulture, out Y);
                                // A cell is found only when X and Y are exactly equal as doubles.
                                // When no cell matches, Vak is null and the line is skipped, since
                                // the grouping below reads Vak.Gemeente, Vak.CBS and Vak.Bebouwd.
                                RadarVak Vak = Gemeente.RadarVakken.Where(Parameter => Parameter.X.Equals(X) && Parameter.Y.Equals(Y)).FirstOrDefault();
                                // The event is built before the null check but kept only when a
                                // cell was found.
                                HistogramGebeurtenis Gebeurtenis = new HistogramGebeurtenis()
                                {
                                    Vak = Vak,
                                    Datum = Datum,
                                    Neerslag = Neerslag
                                };
                                // Contains relies on HistogramGebeurtenis equality, so whether a
                                // repeated line is dropped depends on how that type compares.
                                // Under reference equality every new object counts as distinct.
                                if (Vak != null && !Histogram.HistogramOverzicht.Contains(Gebeurtenis))
                                {
                                    Histogram.HistogramOverzicht.Add(Gebeurtenis);
                                }
                                Teller++;
                            }
                        }
                        // The list is replaced by a copy sorted by Neerslag, highest first, and
                        // OrderByDescending keeps equal values in their earlier order. Because the
                        // list still holds events of Gemeenten handled before, the ranking covers
                        // every event held for this Histogram, not only this file's.
                        Histogram.HistogramOverzicht = new ObservableCollection<HistogramGebeurtenis>(
                                Histogram.HistogramOverzicht.OrderByDescending(
                                    Parameter => Parameter.Neerslag));
                        foreach (HistogramGebeurtenis Parameter in Histogram.HistogramOverzicht)
                        {
                            // Index becomes the rank after sorting, 0 for the largest Neerslag.
                            // IndexOf searches by equality and returns the first match.
                            Parameter.Index = Histogram.HistogramOverzicht.IndexOf(Parameter);
                        }

                        // With at least one event the loop below runs at least once, so
                        // GemeenteGebeurtenis is not null when the last group is flushed after the
                        // loop.
                        if (Histogram.HistogramOverzicht.Count > 0)
                        {
                            // Holds the group being built. It is replaced each time a group
                            // closes, and the Dispatcher lambdas below read this same variable.
                            HistogramGemeenteGebeurtenis GemeenteGebeurtenis = null;
                            // Sorting by Vak.Gemeente and then Datum puts each Gemeente's events
                            // in time order across all its cells. A group therefore collects
                            // events from every cell of that Gemeente that lie close together in
                            // time. This ordering does not change HistogramOverzicht itself.
                            foreach (HistogramGebeurtenis HistogramGebeurtenis in Histogram.HistogramOverzicht.OrderBy(
                                Parameter => Parameter.Vak.Gemeente).ThenBy(
                                Parameter => Parameter.Datum))
                            {
                                // True only for the first event. Its group gets DatumEind = Datum
                                // + Minuten, so the gap test below sees Ts = -Minuten and does not
                                // close a group that has no events yet.
                                if (GemeenteGebeurtenis == null)
                                {
                                    GemeenteGebeurtenis = new HistogramGemeenteGebeurtenis()
                                    {
                                        CBS = HistogramGebeurtenis.Vak.CBS,
                                        Gemeente = HistogramGebeurtenis.Vak.Gemeente,
                                        DatumBegin = HistogramGebeurtenis.Datum,
                                        DatumEind = HistogramGebeurtenis.Datum.AddMinutes(Histogram.Minuten)
                                    };
                                }
                                // Ts is how far this event lies past the current DatumEind, which
                                // is the previous event's Datum plus Minuten. With Minuten 60 and
                                // events at 10:00, 10:30 and 11:30: the first opens a group ending
                                // at 11:00. 10:30 gives Ts -30 and joins it, moving the end to
                                // 11:30. 11:30 gives Ts 0, which closes the group 10:00 to 11:30
                                // and opens a new one.
                                TimeSpan Ts = HistogramGebeurtenis.Datum - GemeenteGebeurtenis.DatumEind;
                                // A group also closes when the Gemeente changes, because after the
                                // sort the groups of different Gemeenten follow each other
                                // directly.
                                if (Ts.TotalMinutes >= 0 || HistogramGebeurtenis.Vak.Gemeente != GemeenteGebeurtenis.Gemeente)
                                {
                                    // Voeg deze GemeenteGebeurtenis toe aan de lijst met HistogramGemeenteGebeurtenissen als deze nog niet bestaat
                                    Dispatcher.Invoke(() =>
                                    {
                                        // A group counts as present when one with the same CBS,
                                        // DatumBegin and DatumEind exists. HistogramOverzicht
                                        // still holds events of earlier Gemeenten, so their groups
                                        // are rebuilt on every later pass and would otherwise be
                                        // added again. Invoke waits for the UI thread, so the
                                        // lambda reads the group being closed, not the one created
                                        // right after.
                                        if (Histogram.HistogramGemeenten.Where(Parameter => Parameter.CBS.Equals(GemeenteGebeurtenis.CBS) &&
                                        Parameter.DatumBegin.Equals(GemeenteGebeurtenis.DatumBegin) &&
                                        Parameter.DatumEind.Equals(GemeenteGebeurtenis.DatumEind)).FirstOrDefault() == null)
                                        {
                                            Histogram.HistogramGemeenten.Add(GemeenteGebeurtenis);
                                        }
                                    });
                                    // The new group starts at this event's Datum. Its DatumEind is
                                    // set only after the counters, at the end of this iteration.
                                    GemeenteGebeurtenis = new HistogramGemeenteGebeurtenis()
                                    {
                                        CBS = HistogramGebeurtenis.Vak.CBS,
                                        Gemeente = HistogramGebeurtenis.Vak.Gemeente,
                                        DatumBegin = HistogramGebeurtenis.Datum
                                    };
                                }
                                // Verhoog de neerslagtellers van de huidige GemeenteGebeurtenis per drempelwaarde
                                if (HistogramGebeurtenis.Neerslag > 120)
                                {
                                    // Thresholds are strict and cumulative: a Neerslag of 55
                                    // raises N50, N40, N30, N20, N15 and N10, and exactly 10
                                    // raises none. A counter stays null until its first event, so
                                    // within a group a non-null counter is at least 1.
                                    if (GemeenteGebeurtenis.N120 == null)
                                    {
                                        GemeenteGebeurtenis.N120 = 0;
                                    }
                                    GemeenteGebeurtenis.N120 = GemeenteGebeurtenis.N120 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 100)
                                {
                                    if (GemeenteGebeurtenis.N100 == null)
                                    {
                                        GemeenteGebeurtenis.N100 = 0;
                                    }
                                    GemeenteGebeurtenis.N100 = GemeenteGebeurtenis.N100 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 80)
                                {
                                    if (GemeenteGebeurtenis.N80 == null)
                                    {
                                        GemeenteGebeurtenis.N80 = 0;
                                    }
                                    GemeenteGebeurtenis.N80 = GemeenteGebeurtenis.N80 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 70)
                                {
                                    if (GemeenteGebeurtenis.N70 == null)
                                    {
                                        GemeenteGebeurtenis.N70 = 0;
                                    }
                                    GemeenteGebeurtenis.N70 = GemeenteGebeurtenis.N70 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 60)
                                {
                                    if (GemeenteGebeurtenis.N60 == null)
                                    {
                                        GemeenteGebeurtenis.N60 = 0;
                                    }
                                    GemeenteGebeurtenis.N60 = GemeenteGebeurtenis.N60 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 50)
                                {
                                    if (GemeenteGebeurtenis.N50 == null)
                                    {
                                        GemeenteGebeurtenis.N50 = 0;
                                    }
                                    GemeenteGebeurtenis.N50 = GemeenteGebeurtenis.N50 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 40)
                                {
                                    if (GemeenteGebeurtenis.N40 == null)
                                    {
                                        GemeenteGebeurtenis.N40 = 0;
                                    }
                                    GemeenteGebeurtenis.N40 = GemeenteGebeurtenis.N40 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 30)
                                {
                                    if (GemeenteGebeurtenis.N30 == null)
                                    {
                                        GemeenteGebeurtenis.N30 = 0;
                                    }
                                    GemeenteGebeurtenis.N30 = GemeenteGebeurtenis.N30 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 20)
                                {
                                    if (GemeenteGebeurtenis.N20 == null)
                                    {
                                        GemeenteGebeurtenis.N20 = 0;
                                    }
                                    GemeenteGebeurtenis.N20 = GemeenteGebeurtenis.N20 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 15)
                                {
                                    if (GemeenteGebeurtenis.N15 == null)
                                    {
                                        GemeenteGebeurtenis.N15 = 0;
                                    }
                                    GemeenteGebeurtenis.N15 = GemeenteGebeurtenis.N15 + 1;
                                }
                                if (HistogramGebeurtenis.Neerslag > 10)
                                {
                                    if (GemeenteGebeurtenis.N10 == null)
                                    {
                                        GemeenteGebeurtenis.N10 = 0;
                                    }
                                    GemeenteGebeurtenis.N10 = GemeenteGebeurtenis.N10 + 1;
                                }
                                // Each event raises exactly one of Bebouwd or Onbebouwd and goes
                                // to the matching B or O counters. So for every threshold, N
                                // equals B plus O, counting null as zero.
                                if (HistogramGebeurtenis.Vak.Bebouwd)
                                {
                                    GemeenteGebeurtenis.Bebouwd++;
                                    // Bebouwde neerslagtelling
                                    if (HistogramGebeurtenis.Neerslag > 120)
                                    {
                                        // Same strict thresholds as the N counters, for events on
                                        // Bebouwd cells only, so within a group B120 never exceeds
                                        // N120.
                                        if (GemeenteGebeurtenis.B120 == null)
                                        {
                                            GemeenteGebeurtenis.B120 = 0;
                                        }
                                        GemeenteGebeurtenis.B120 = GemeenteGebeurtenis.B120 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 100)
                                    {
                                        if (GemeenteGebeurtenis.B100 == null)
                                        {
                                            GemeenteGebeurtenis.B100 = 0;
                                        }
                                        GemeenteGebeurtenis.B100 = GemeenteGebeurtenis.B100 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 80)
                                    {
                                        if (GemeenteGebeurtenis.B80 == null)
                                        {
                                            GemeenteGebeurtenis.B80 = 0;
                                        }
                                        GemeenteGebeurtenis.B80 = GemeenteGebeurtenis.B80 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 70)
                                    {
                                        if (GemeenteGebeurtenis.B70 == null)
                                        {
                                            GemeenteGebeurtenis.B70 = 0;
                                        }
                                        GemeenteGebeurtenis.B70 = GemeenteGebeurtenis.B70 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 60)
                                    {
                                        if (GemeenteGebeurtenis.B60 == null)
                                        {
                                            GemeenteGebeurtenis.B60 = 0;
                                        }
                                        GemeenteGebeurtenis.B60 = GemeenteGebeurtenis.B60 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 50)
                                    {
                                        if (GemeenteGebeurtenis.B50 == null)
                                        {
                                            GemeenteGebeurtenis.B50 = 0;
                                        }
                                        GemeenteGebeurtenis.B50 = GemeenteGebeurtenis.B50 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 40)
                                    {
                                        if (GemeenteGebeurtenis.B40 == null)
                                        {
                                            GemeenteGebeurtenis.B40 = 0;
                                        }
                                        GemeenteGebeurtenis.B40 = GemeenteGebeurtenis.B40 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 30)
                                    {
                                        if (GemeenteGebeurtenis.B30 == null)
                                        {
                                            GemeenteGebeurtenis.B30 = 0;
                                        }
                                        GemeenteGebeurtenis.B30 = GemeenteGebeurtenis.B30 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 20)
                                    {
                                        if (GemeenteGebeurtenis.B20 == null)
                                        {
                                            GemeenteGebeurtenis.B20 = 0;
                                        }
                                        GemeenteGebeurtenis.B20 = GemeenteGebeurtenis.B20 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 15)
                                    {
                                        if (GemeenteGebeurtenis.B15 == null)
                                        {
                                            GemeenteGebeurtenis.B15 = 0;
                                        }
                                        GemeenteGebeurtenis.B15 = GemeenteGebeurtenis.B15 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 10)
                                    {
                                        if (GemeenteGebeurtenis.B10 == null)
                                        {
                                            GemeenteGebeurtenis.B10 = 0;
                                        }
                                        GemeenteGebeurtenis.B10 = GemeenteGebeurtenis.B10 + 1;
                                    }
                                }
                                else
                                {
                                    // Events on cells whose Bebouwd is false land here, with their
                                    // own O counters at the same thresholds.
                                    GemeenteGebeurtenis.Onbebouwd++;
                                    // Onbebouwde neerslagtelling
                                    if (HistogramGebeurtenis.Neerslag > 120)
                                    {
                                        if (GemeenteGebeurtenis.O120 == null)
                                        {
                                            GemeenteGebeurtenis.O120 = 0;
                                        }
                                        GemeenteGebeurtenis.O120 = GemeenteGebeurtenis.O120 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 100)
                                    {
                                        if (GemeenteGebeurtenis.O100 == null)
                                        {
                                            GemeenteGebeurtenis.O100 = 0;
                                        }
                                        GemeenteGebeurtenis.O100 = GemeenteGebeurtenis.O100 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 80)
                                    {
                                        if (GemeenteGebeurtenis.O80 == null)
                                        {
                                            GemeenteGebeurtenis.O80 = 0;
                                        }
                                        GemeenteGebeurtenis.O80 = GemeenteGebeurtenis.O80 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 70)
                                    {
                                        if (GemeenteGebeurtenis.O70 == null)
                                        {
                                            GemeenteGebeurtenis.O70 = 0;
                                        }
                                        GemeenteGebeurtenis.O70 = GemeenteGebeurtenis.O70 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 60)
                                    {
                                        if (GemeenteGebeurtenis.O60 == null)
                                        {
                                            GemeenteGebeurtenis.O60 = 0;
                                        }
                                        GemeenteGebeurtenis.O60 = GemeenteGebeurtenis.O60 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 50)
                                    {
                                        if (GemeenteGebeurtenis.O50 == null)
                                        {
                                            GemeenteGebeurtenis.O50 = 0;
                                        }
                                        GemeenteGebeurtenis.O50 = GemeenteGebeurtenis.O50 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 40)
                                    {
                                        if (GemeenteGebeurtenis.O40 == null)
                                        {
                                            GemeenteGebeurtenis.O40 = 0;
                                        }
                                        GemeenteGebeurtenis.O40 = GemeenteGebeurtenis.O40 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 30)
                                    {
                                        if (GemeenteGebeurtenis.O30 == null)
                                        {
                                            GemeenteGebeurtenis.O30 = 0;
                                        }
                                        GemeenteGebeurtenis.O30 = GemeenteGebeurtenis.O30 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 20)
                                    {
                                        if (GemeenteGebeurtenis.O20 == null)
                                        {
                                            GemeenteGebeurtenis.O20 = 0;
                                        }
                                        GemeenteGebeurtenis.O20 = GemeenteGebeurtenis.O20 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 15)
                                    {
                                        if (GemeenteGebeurtenis.O15 == null)
                                        {
                                            GemeenteGebeurtenis.O15 = 0;
                                        }
                                        GemeenteGebeurtenis.O15 = GemeenteGebeurtenis.O15 + 1;
                                    }
                                    if (HistogramGebeurtenis.Neerslag > 10)
                                    {
                                        if (GemeenteGebeurtenis.O10 == null)
                                        {
                                            GemeenteGebeurtenis.O10 = 0;
                                        }
                                        GemeenteGebeurtenis.O10 = GemeenteGebeurtenis.O10 + 1;
                                    }
                                }
                                // The end moves to the latest event's Datum plus Minuten on every
                                // event. This is the value the gap test compares the next event
                                // against.
                                GemeenteGebeurtenis.DatumEind = HistogramGebeurtenis.Datum.AddMinutes(Histogram.Minuten);
                                // Duur is in whole hours, truncated. A group from 10:00 to 11:30
                                // gets 1, and a single event with Minuten 15 gets 0.
                                GemeenteGebeurtenis.Duur = (int)(GemeenteGebeurtenis.DatumEind - GemeenteGebeurtenis.DatumBegin).TotalHours;
                            }
                            // Voeg de laatste GemeenteGebeurtenis toe als deze nog niet bestaat
                            Dispatcher.Invoke(() =>
                            {
                                // No following event closes the last group, so it is flushed here
                                // with the same duplicate check. The Count test above ensures the
                                // variable is set at this point.
                                if (Histogram.HistogramGemeenten.Where(Parameter => Parameter.CBS.Equals(GemeenteGebeurtenis.CBS) &&
                                Parameter.DatumBegin.Equals(GemeenteGebeurtenis.DatumBegin) &&
                                Parameter.DatumEind.Equals(GemeenteGebeurtenis.DatumEind)).FirstOrDefault() == null)
                                {
                                    Histogram.HistogramGemeenten.Add(GemeenteGebeurtenis);
                                }
                            });
                        }
                    }
                }
                // Phase two takes histograms with Overzicht set, from the longest Minuten to the
                // shortest. The order matters: the 720, 360 and 180 steps subtract counters that
                // the previous, longer step added to the shared entry. Run the other way, those
                // subtractions would come before the matching additions.
                foreach (Histogram Histogram in ViewModel.RadarInstellingen.Histogrammen.Where(Parameter => Parameter.Overzicht).OrderByDescending(Parameter => Parameter.Minuten))
                {
                    // HistogramGemeenten holds the groups of every Gemeente handled so far. Only
                    // this Gemeente's groups are taken, compared by the Gemeente name that came
                    // from the cells.
                    foreach (HistogramGemeenteGebeurtenis Gebeurtenis in Histogram.HistogramGemeenten.Where(Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving)))
                    {
                        // An overview entry matches when it contains this group's DatumBegin
                        // (Begin <= start < End) or its DatumEind (Begin < end <= End). An entry
                        // that only touches the group, ending exactly at its start, does not
                        // match, and neither does one lying wholly inside it. Only the first match
                        // is used.
                        HistogramGemeenteGebeurtenis GebeurtenisIndien = ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Where(
                                Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving) &&
                                ((Parameter.DatumBegin <= Gebeurtenis.DatumBegin && Parameter.DatumEind > Gebeurtenis.DatumBegin) ||
                                (Parameter.DatumBegin < Gebeurtenis.DatumEind && Parameter.DatumEind >= Gebeurtenis.DatumEind)))
                        .FirstOrDefault();
                        // Bijwerken decides whether the entry's dates change or, when nothing
                        // matched, whether a new entry is made. It is set only when the group's
                        // own threshold counter for this interval is above 0, and a null counter
                        // compared with 0 gives false.
                        bool Bijwerken = false;
                        // Toekennen is set when a subtraction brings the entry's N counter of the
                        // next higher threshold to exactly 0. It then makes the entry take the
                        // group's dates instead of only widening them.
                        bool Toekennen = false;
                        // Each interval owns one threshold: 1440 minutes uses 70, 720 uses 60, 360
                        // uses 50, 180 uses 40, 60 uses 30, 30 uses 20 and 15 uses 15. Any other
                        // Minuten value changes no counter. The 120, 100, 80 and 10 counters from
                        // phase one never reach the overview.
                        if (GebeurtenisIndien != null)
                        {
                            // Vanaf het grootste interval... voeg toe aan de hoofdtelling
                            if (Histogram.Minuten.Equals(1440))
                            {
                                // A null counter on the group adds nothing. A null counter on the
                                // entry is first set to 0, so the sum is the group's value.
                                if (Gebeurtenis.N70 != null)
                                {
                                    if (GebeurtenisIndien.N70 == null)
                                    {
                                        GebeurtenisIndien.N70 = 0;
                                    }
                                    GebeurtenisIndien.N70 = GebeurtenisIndien.N70 + Gebeurtenis.N70;
                                }
                                if (Gebeurtenis.B70 != null)
                                {
                                    if (GebeurtenisIndien.B70 == null)
                                    {
                                        GebeurtenisIndien.B70 = 0;
                                    }
                                    GebeurtenisIndien.B70 = GebeurtenisIndien.B70 + Gebeurtenis.B70;
                                }
                                if (Gebeurtenis.O70 != null)
                                {
                                    if (GebeurtenisIndien.O70 == null)
                                    {
                                        GebeurtenisIndien.O70 = 0;
                                    }
                                    GebeurtenisIndien.O70 = GebeurtenisIndien.O70 + Gebeurtenis.O70;
                                }
                                if (Gebeurtenis.N70 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            // At 720 minutes the group's 70 counters are first taken off the
                            // entry, then its 60 counters are added. For example, an entry with
                            // N70 = 3 meets a 720 group with N70 3 and N60 5. N70 drops to 0 and
                            // becomes null, Toekennen is set, N60 becomes 5, and the entry takes
                            // the group's start and end. Had the entry held N70 = 4, N70 would
                            // stay 1 and the dates would only widen.
                            if (Histogram.Minuten.Equals(720))
                            {
                                if (Gebeurtenis.N70 != null)
                                {
                                    if (GebeurtenisIndien.N70 == null)
                                    {
                                        GebeurtenisIndien.N70 = 0;
                                    }
                                    GebeurtenisIndien.N70 = GebeurtenisIndien.N70 - Gebeurtenis.N70;
                                    // Reaching exactly 0 resets the counter to null, so it reads
                                    // like one that never counted. Only this N counter sets
                                    // Toekennen.
                                    if (GebeurtenisIndien.N70.Equals(0))
                                    {
                                        Toekennen = true;
                                        GebeurtenisIndien.N70 = null;
                                    }
                                }
                                // The B and O counters are taken back the same way. One that
                                // reaches exactly 0 is reset to null but does not set Toekennen.
                                if (Gebeurtenis.B70 != null)
                                {
                                    if (GebeurtenisIndien.B70 == null)
                                    {
                                        GebeurtenisIndien.B70 = 0;
                                    }
                                    GebeurtenisIndien.B70 = GebeurtenisIndien.B70 - Gebeurtenis.B70;
                                    if (GebeurtenisIndien.B70.Equals(0))
                                    {
                                        GebeurtenisIndien.B70 = null;
                                    }
                                }
                                if (Gebeurtenis.O70 != null)
                                {
                                    if (GebeurtenisIndien.O70 == null)
                                    {
                                        GebeurtenisIndien.O70 = 0;
                                    }
                                    GebeurtenisIndien.O70 = GebeurtenisIndien.O70 - Gebeurtenis.O70;
                                    if (GebeurtenisIndien.O70.Equals(0))
                                    {
                                        GebeurtenisIndien.O70 = null;
                                    }
                                }

                                // Only after the 70 counters are taken back are the group's 60
                                // counters added, the threshold this interval owns.
                                if (Gebeurtenis.N60 != null)
                                {
                                    if (GebeurtenisIndien.N60 == null)
                                    {
                                        GebeurtenisIndien.N60 = 0;
                                    }
                                    GebeurtenisIndien.N60 = GebeurtenisIndien.N60 + Gebeurtenis.N60;
                                }
                                if (Gebeurtenis.B60 != null)
                                {
                                    if (GebeurtenisIndien.B60 == null)
                                    {
                                        GebeurtenisIndien.B60 = 0;
                                    }
                                    GebeurtenisIndien.B60 = GebeurtenisIndien.B60 + Gebeurtenis.B60;
                                }
                                if (Gebeurtenis.O60 != null)
                                {
                                    if (GebeurtenisIndien.O60 == null)
                                    {
                                        GebeurtenisIndien.O60 = 0;
                                    }
                                    GebeurtenisIndien.O60 = GebeurtenisIndien.O60 + Gebeurtenis.O60;
                                }
                                if (Gebeurtenis.N60 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            // 360 minutes repeats the 720 pattern one threshold lower: it takes
                            // back the 60 counters added by the 720 step, then adds its 50
                            // counters.
                            if (Histogram.Minuten.Equals(360))
                            {
                                if (Gebeurtenis.N60 != null)
                                {
                                    if (GebeurtenisIndien.N60 == null)
                                    {
                                        GebeurtenisIndien.N60 = 0;
                                    }
                                    GebeurtenisIndien.N60 = GebeurtenisIndien.N60 - Gebeurtenis.N60;
                                    if (GebeurtenisIndien.N60.Equals(0))
                                    {
                                        Toekennen = true;
                                        GebeurtenisIndien.N60 = null;
                                    }
                                }
                                if (Gebeurtenis.B60 != null)
                                {
                                    if (GebeurtenisIndien.B60 == null)
                                    {
                                        GebeurtenisIndien.B60 = 0;
                                    }
                                    GebeurtenisIndien.B60 = GebeurtenisIndien.B60 - Gebeurtenis.B60;
                                    if (GebeurtenisIndien.B60.Equals(0))
                                    {
                                        GebeurtenisIndien.B60 = null;
                                    }
                                }
                                if (Gebeurtenis.O60 != null)
                                {
                                    if (GebeurtenisIndien.O60 == null)
                                    {
                                        GebeurtenisIndien.O60 = 0;
                                    }
                                    GebeurtenisIndien.O60 = GebeurtenisIndien.O60 - Gebeurtenis.O60;
                                    if (GebeurtenisIndien.O60.Equals(0))
                                    {
                                        GebeurtenisIndien.O60 = null;
                                    }
                                }

                                if (Gebeurtenis.N50 != null)
                                {
                                    if (GebeurtenisIndien.N50 == null)
                                    {
                                        GebeurtenisIndien.N50 = 0;
                                    }
                                    GebeurtenisIndien.N50 = GebeurtenisIndien.N50 + Gebeurtenis.N50;
                                }
                                if (Gebeurtenis.B50 != null)
                                {
                                    if (GebeurtenisIndien.B50 == null)
                                    {
                                        GebeurtenisIndien.B50 = 0;
                                    }
                                    GebeurtenisIndien.B50 = GebeurtenisIndien.B50 + Gebeurtenis.B50;
                                }
                                if (Gebeurtenis.O50 != null)
                                {
                                    if (GebeurtenisIndien.O50 == null)
                                    {
                                        GebeurtenisIndien.O50 = 0;
                                    }
                                    GebeurtenisIndien.O50 = GebeurtenisIndien.O50 + Gebeurtenis.O50;
                                }
                                if (Gebeurtenis.N50 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            // 180 minutes takes back the 50 counters added by the 360 step, then
                            // adds its 40 counters.
                            if (Histogram.Minuten.Equals(180))
                            {
                                if (Gebeurtenis.N50 != null)
                                {
                                    if (GebeurtenisIndien.N50 == null)
                                    {
                                        GebeurtenisIndien.N50 = 0;
                                    }
                                    GebeurtenisIndien.N50 = GebeurtenisIndien.N50 - Gebeurtenis.N50;
                                    if (GebeurtenisIndien.N50.Equals(0))
                                    {
                                        Toekennen = true;
                                        GebeurtenisIndien.N50 = null;
                                    }
                                }
                                if (Gebeurtenis.B50 != null)
                                {
                                    if (GebeurtenisIndien.B50 == null)
                                    {
                                        GebeurtenisIndien.B50 = 0;
                                    }
                                    GebeurtenisIndien.B50 = GebeurtenisIndien.B50 - Gebeurtenis.B50;
                                    if (GebeurtenisIndien.B50.Equals(0))
                                    {
                                        GebeurtenisIndien.B50 = null;
                                    }
                                }
                                if (Gebeurtenis.O50 != null)
                                {
                                    if (GebeurtenisIndien.O50 == null)
                                    {
                                        GebeurtenisIndien.O50 = 0;
                                    }
                                    GebeurtenisIndien.O50 = GebeurtenisIndien.O50 - Gebeurtenis.O50;
                                    if (GebeurtenisIndien.O50.Equals(0))
                                    {
                                        GebeurtenisIndien.O50 = null;
                                    }
                                }
                                if (Gebeurtenis.N40 != null)
                                {
                                    if (GebeurtenisIndien.N40 == null)
                                    {
                                        GebeurtenisIndien.N40 = 0;
                                    }
                                    GebeurtenisIndien.N40 = GebeurtenisIndien.N40 + Gebeurtenis.N40;
                                }
                                if (Gebeurtenis.B40 != null)
                                {
                                    if (GebeurtenisIndien.B40 == null)
                                    {
                                        GebeurtenisIndien.B40 = 0;
                                    }
                                    GebeurtenisIndien.B40 = GebeurtenisIndien.B40 + Gebeurtenis.B40;
                                }
                                if (Gebeurtenis.O40 != null)
                                {
                                    if (GebeurtenisIndien.O40 == null)
                                    {
                                        GebeurtenisIndien.O40 = 0;
                                    }
                                    GebeurtenisIndien.O40 = GebeurtenisIndien.O40 + Gebeurtenis.O40;
                                }
                                if (Gebeurtenis.N40 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            // From 60 minutes down nothing is taken back: 60 adds the 30 counters,
                            // 30 the 20 counters and 15 the 15 counters. Toekennen therefore stays
                            // false and the entry's dates can only widen.
                            if (Histogram.Minuten.Equals(60))
                            {
                                if (Gebeurtenis.N30 != null)
                                {
                                    if (GebeurtenisIndien.N30 == null)
                                    {
                                        GebeurtenisIndien.N30 = 0;
                                    }
                                    GebeurtenisIndien.N30 = GebeurtenisIndien.N30 + Gebeurtenis.N30;
                                }
                                if (Gebeurtenis.B30 != null)
                                {
                                    if (GebeurtenisIndien.B30 == null)
                                    {
                                        GebeurtenisIndien.B30 = 0;
                                    }
                                    GebeurtenisIndien.B30 = GebeurtenisIndien.B30 + Gebeurtenis.B30;
                                }
                                if (Gebeurtenis.O30 != null)
                                {
                                    if (GebeurtenisIndien.O30 == null)
                                    {
                                        GebeurtenisIndien.O30 = 0;
                                    }
                                    GebeurtenisIndien.O30 = GebeurtenisIndien.O30 + Gebeurtenis.O30;
                                }
                                if (Gebeurtenis.N30 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(30))
                            {
                                if (Gebeurtenis.N20 != null)
                                {
                                    if (GebeurtenisIndien.N20 == null)
                                    {
                                        GebeurtenisIndien.N20 = 0;
                                    }
                                    GebeurtenisIndien.N20 = GebeurtenisIndien.N20 + Gebeurtenis.N20;
                                }
                                if (Gebeurtenis.B20 != null)
                                {
                                    if (GebeurtenisIndien.B20 == null)
                                    {
                                        GebeurtenisIndien.B20 = 0;
                                    }
                                    GebeurtenisIndien.B20 = GebeurtenisIndien.B20 + Gebeurtenis.B20;
                                }
                                if (Gebeurtenis.O20 != null)
                                {
                                    if (GebeurtenisIndien.O20 == null)
                                    {
                                        GebeurtenisIndien.O20 = 0;
                                    }
                                    GebeurtenisIndien.O20 = GebeurtenisIndien.O20 + Gebeurtenis.O20;
                                }
                                if (Gebeurtenis.N20 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(15))
                            {
                                if (Gebeurtenis.N15 != null)
                                {
                                    if (GebeurtenisIndien.N15 == null)
                                    {
                                        GebeurtenisIndien.N15 = 0;
                                    }
                                    GebeurtenisIndien.N15 = GebeurtenisIndien.N15 + Gebeurtenis.N15;
                                }
                                if (Gebeurtenis.B15 != null)
                                {
                                    if (GebeurtenisIndien.B15 == null)
                                    {
                                        GebeurtenisIndien.B15 = 0;
                                    }
                                    GebeurtenisIndien.B15 = GebeurtenisIndien.B15 + Gebeurtenis.B15;
                                }
                                if (Gebeurtenis.O15 != null)
                                {
                                    if (GebeurtenisIndien.O15 == null)
                                    {
                                        GebeurtenisIndien.O15 = 0;
                                    }
                                    GebeurtenisIndien.O15 = GebeurtenisIndien.O15 + Gebeurtenis.O15;
                                }
                                if (Gebeurtenis.N15 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            // With Bijwerken set, the entry's start moves earlier and its end
                            // later to cover the group. With Toekennen set, both are replaced by
                            // the group's own, which can shorten the entry. Duur is recomputed
                            // after each change, so after both steps it matches the final start
                            // and end.
                            if (Bijwerken)
                            {
                                // An entry from 10:00 to 14:00 and a group from 09:00 to 12:00
                                // without Toekennen give 09:00 to 14:00 and Duur 5. With Toekennen
                                // the result is 09:00 to 12:00 and Duur 3.
                                if (Gebeurtenis.DatumBegin < GebeurtenisIndien.DatumBegin || Toekennen)
                                {
                                    GebeurtenisIndien.DatumBegin = Gebeurtenis.DatumBegin;
                                    GebeurtenisIndien.Duur = (int)(GebeurtenisIndien.DatumEind - GebeurtenisIndien.DatumBegin).TotalHours;
                                }
                                if (Gebeurtenis.DatumEind > GebeurtenisIndien.DatumEind || Toekennen)
                                {
                                    GebeurtenisIndien.DatumEind = Gebeurtenis.DatumEind;
                                    GebeurtenisIndien.Duur = (int)(GebeurtenisIndien.DatumEind - GebeurtenisIndien.DatumBegin).TotalHours;
                                }
                            }
                        }
                        else
                        {
                            // Tel de eerste gebeurtenis ook mee indien het voor de eerste keer is
                            if (Histogram.Minuten.Equals(1440))
                            {
                                // With no matching entry, a group creates one only when its own
                                // threshold counter for this interval is above 0. Otherwise it
                                // adds nothing to the overview.
                                if (Gebeurtenis.N70 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(720))
                            {
                                if (Gebeurtenis.N60 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(360))
                            {
                                if (Gebeurtenis.N50 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(180))
                            {
                                if (Gebeurtenis.N40 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(60))
                            {
                                if (Gebeurtenis.N30 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(30))
                            {
                                if (Gebeurtenis.N20 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            if (Histogram.Minuten.Equals(15))
                            {
                                if (Gebeurtenis.N15 > 0)
                                {
                                    Bijwerken = true;
                                }
                            }
                            // The new entry copies the group's dates, Duur, CBS and Gemeente. Its
                            // counters are filled in after it is found again below.
                            if (Bijwerken)
                            {
                                // Voeg deze toe
                                ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Add(new HistogramGemeenteGebeurtenis()
                                {
                                    DatumBegin = Gebeurtenis.DatumBegin,
                                    DatumEind = Gebeurtenis.DatumEind,
                                    Duur = (int)(Gebeurtenis.DatumEind - Gebeurtenis.DatumBegin).TotalHours,
                                    CBS = Gebeurtenis.CBS,
                                    Gemeente = Gebeurtenis.Gemeente
                                });
                                // The entry is looked up again with the same overlap test rather
                                // than kept from the Add call. The first lookup found nothing and
                                // only this entry was added, so it is the only possible match, as
                                // long as its DatumEind is later than its DatumBegin, which holds
                                // when Minuten is above 0.
                                GebeurtenisIndien = ViewModel.RadarInstellingen.HistogramGebeurtenisOverzicht.Where(
                                    Parameter => Parameter.Gemeente.Equals(Gemeente.Omschrijving) &&
                                    ((Parameter.DatumBegin <= Gebeurtenis.DatumBegin && Parameter.DatumEind > Gebeurtenis.DatumBegin) ||
                                    (Parameter.DatumBegin < Gebeurtenis.DatumEind && Parameter.DatumEind >= Gebeurtenis.DatumEind)))
                                .FirstOrDefault();
                                // Only the N, B and O counters of this interval's own threshold
                                // are copied. Nothing is taken back, since there was no earlier
                                // entry to take from.
                                if (Histogram.Minuten.Equals(1440))
                                {
                                    GebeurtenisIndien.N70 = Gebeurtenis.N70;
                                    GebeurtenisIndien.B70 = Gebeurtenis.B70;
                                    GebeurtenisIndien.O70 = Gebeurtenis.O70;
                                }
                                if (Histogram.Minuten.Equals(720))
                                {
                                    GebeurtenisIndien.N60 = Gebeurtenis.N60;
                                    GebeurtenisIndien.B60 = Gebeurtenis.B60;
                                    GebeurtenisIndien.O60 = Gebeurtenis.O60;
                                }
                                if (Histogram.Minuten.Equals(360))
                                {
                                    GebeurtenisIndien.N50 = Gebeurtenis.N50;
                                    GebeurtenisIndien.B50 = Gebeurtenis.B50;
                                    GebeurtenisIndien.O50 = Gebeurtenis.O50;
                                }
                                if (Histogram.Minuten.Equals(180))
                                {
                                    GebeurtenisIndien.N40 = Gebeurtenis.N40;
                                    GebeurtenisIndien.B40 = Gebeurtenis.B40;
                                    GebeurtenisIndien.O40 = Gebeurtenis.O40;
                                }
                                if (Histogram.Minuten.Equals(60))
                                {
                                    GebeurtenisIndien.N30 = Gebeurtenis.N30;
                                    GebeurtenisIndien.B30 = Gebeurtenis.B30;
                                    GebeurtenisIndien.O30 = Gebeurtenis.O30;
                                }
                                if (Histogram.Minuten.Equals(30))
                                {
                                    GebeurtenisIndien.N20 = Gebeurtenis.N20;
                                    GebeurtenisIndien.B20 = Gebeurtenis.B20;
                                    GebeurtenisIndien.O20 = Gebeurtenis.O20;
                                }
                                if (Histogram.Minuten.Equals(15))
                                {
                                    GebeurtenisIndien.N15 = Gebeurtenis.N15;
                                    GebeurtenisIndien.B15 = Gebeurtenis.B15;
                                    GebeurtenisIndien.O15 = Gebeurtenis.O15;
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }

        #endregion
    }
}
