using System.Windows;
using Xceed.Wpf.Toolkit;
using MahApps.Metro.Controls;
using Microsoft.Win32;
using System.ComponentModel;
using MahApps.Metro.Controls.Dialogs;
using System.Data;
using Excel = Microsoft.Office.Interop.Excel;
using Itenso.TimePeriod;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using DotSpatial.Projections;
using Microsoft.Maps.MapControl.WPF;
using System.Windows.Media.Animation;
using System.Linq;
using System.Timers;
using RestSharp;

namespace ValneMex
{
    /// <summary>
    /// Interaction logica voor MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// As ImporteerBuiCompleet: on success the coverage window is shown for the imported gauge
        /// and its values are drawn.
        /// </summary>
        private async void ImporteerRegenmeterCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress dialog is closed first, on both paths, so that the message dialog shown
            // next is not stacked on top of it.
            await VoortgangsDialoog.CloseAsync();
            if (e.Error != null)
            {
                // ExcelVrijgeven is called here because an exception in ImporteerRegenmeter_DoWork
                // skips the release steps at its end.
                ExcelVrijgeven();
                await ShowMessage("IMPORTEREN", "Er is een fout opgetreden bij het importeren.");
            }
            else
            {
                // A coverage window left from an earlier import is closed and dropped, so only one
                // is open and the new one binds to the current DataContext.
                if (BedekkingFactorWindow != null)
                {
                    BedekkingFactorWindow.Close();
                    BedekkingFactorWindow = null;
                }
                BedekkingFactorWindow = new BedekkingFactor
                {
                    Owner = this,
                    DataContext = DataContext,
                    Topmost = false
                };
                BedekkingFactorWindow.Show();
                // The gauge values are drawn after the window is shown, from the lists the worker
                // filled.
                RegenmeterTekenen();
                // Export and save are enabled only after a successful import.
                RegenmeterExportKnop.IsEnabled = true;
                RegenmeterOpslaanKnop.IsEnabled = true;
                await ShowMessage("IMPORTEREN", "Regenmeter geimporteerd vanuit Excel.");
            }
        }

        private async void RegenmeterImporteren(object sender, RoutedEventArgs e)
        {
            var RegenmeterBestand = new OpenFileDialog
            {
                Filter = "Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls"
            };
            if (RegenmeterBestand.ShowDialog().Value)
            {
                // Both lists are emptied before the worker starts, so the worker appends to empty
                // lists and the pairing by index in DoWork sees only this file's rows.
                ViewModel.RadarInstellingen.RegenmeterWaardenBron.Clear();
                ViewModel.RadarInstellingen.RegenmeterWaarden.Clear();
                // The dialog is kept in a field because the worker reports progress on it and the
                // completion handler closes it.
                VoortgangsDialoog = await this.ShowProgressMessage("IMPORTEREN", "Bezig met het importeren vanuit Excel.");
                var ImporteerRegenmeter = new BackgroundWorker { WorkerReportsProgress = false };
                ImporteerRegenmeter.DoWork += new DoWorkEventHandler(ImporteerRegenmeter_DoWork);
                ImporteerRegenmeter.RunWorkerCompleted += ImporteerRegenmeterCompleet;
                // The chosen path is handed to the worker, which reads it back from e.Argument.
                ImporteerRegenmeter.RunWorkerAsync(RegenmeterBestand.FileName);
            }
        }

        private void ImporteerRegenmeter_DoWork(object sender, DoWorkEventArgs e)
        {
            //Inladen van Excel en activeren
            ExcelApplicatie = new Excel.Application { Visible = false, DisplayAlerts = false };
            Werkboek = ExcelApplicatie.Workbooks.Open(e.Argument.ToString());
            // If the workbook has no sheet with this name, the lookup throws and the completion
            // handler takes the error path.
            Sheet = (Excel.Worksheet)Werkboek.Sheets["Worksheet"];
            //Het aantal rijen bepalen en een integer-variabele ervoor maken.
            var Excelrijen = Sheet.UsedRange;
            var InBestand = 0;
            // The count covers every used row, including the header and rows that fail to parse,
            // so progress runs over all rows.
            var AantalRegistraties = Excelrijen.Rows.Count;
            // Location and module details come from fixed cells in row 2: columns 1, 4 and 5.
            ViewModel.RadarInstellingen.Locatie = Sheet.Cells[2, 1].Value2.ToString();
            ViewModel.RadarInstellingen.ModuleNaam = Sheet.Cells[2, 4].Value2.ToString();
            ViewModel.RadarInstellingen.ModuleType = Sheet.Cells[2, 5].Value2.ToString();
            //Per rij de datum en de hoeveelheid bepalen en die toevoegen aan de lijst.
            foreach (Excel.Range Rij in Excelrijen.Rows)
            {
                // Progress is set before the row is processed, so the first row reports
                // 0/AantalRegistraties.
                VoortgangsDialoog.SetProgress((double)InBestand / AantalRegistraties);
                var Datum = new DateTime();
                var Hoeveelheid = 0.0;
                // Timestamps in the sheet are read as Western European local time and converted to
                // UTC.
                TimeZoneInfo TimeZone = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                // A row is kept only if column 2 parses in the exact format yyyy/MM/dd HH:mm:ss
                // and column 3 parses as a number. Other rows, such as a header, are skipped.
                if (DateTime.TryParseExact(Rij.Cells[1, 2].Value2.ToString(System.Globalization.CultureInfo.InvariantCulture), "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out Datum) &&
                    double.TryParse(Rij.Cells[1, 3].Value2.ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Hoeveelheid))
                {
                    // The amount is stored multiplied by 10000.
                    ViewModel.RadarInstellingen.RegenmeterWaardenBron.Add(new RegenmeterWaarde
                    {
                        Datum = TimeZoneInfo.ConvertTimeToUtc(Datum, TimeZone),
                        Neerslag = Hoeveelheid * 10000,
                    });
                }
                InBestand++;
            }
            // Each record's range runs from its own time to the next record's time, so its amount
            // covers the gap until the next reading. This relies on the rows being in time order.
            for (int n = 0; n < ViewModel.RadarInstellingen.RegenmeterWaardenBron.Count - 1; n++)
            {
                var Tijdsperiode = new TimeRange(ViewModel.RadarInstellingen.RegenmeterWaardenBron[n].Datum, ViewModel.RadarInstellingen.RegenmeterWaardenBron[n + 1].Datum, false);
                ViewModel.RadarInstellingen.RegenmeterWaardenBron[n].DatumRange = Tijdsperiode;
            }
            // The last record has no successor, so it gets a fixed 5-minute range.
            ViewModel.RadarInstellingen.RegenmeterWaardenBron.LastOrDefault().DatumRange = new TimeRange(ViewModel.RadarInstellingen.RegenmeterWaardenBron.LastOrDefault().Datum, ViewModel.RadarInstellingen.RegenmeterWaardenBron.LastOrDefault().Datum.AddMinutes(5), false);
            // The number of 5-minute steps is taken from the first radar cell whose Neerslagen
            // list is set.
            for (int n = 0; n < ViewModel.RadarInstellingen.RadarVakken.Where(Parameter => Parameter.Neerslagen != null).FirstOrDefault().Neerslagen.Count; n++)
            {
                // Step n covers DatumBegin plus 5n to 5(n+1) minutes. For example, n = 2 covers
                // minutes 10 to 15.
                var RadarRange = new TimeRange(ViewModel.RadarInstellingen.DatumBegin.AddMinutes(n * 5), ViewModel.RadarInstellingen.DatumBegin.AddMinutes((n + 1) * 5), false);
                var Neerslag = 0.0;
                foreach (var Regenmeter in ViewModel.RadarInstellingen.RegenmeterWaardenBron.Where(Parameter => Parameter.DatumRange.OverlapsWith(RadarRange)))
                {
                    // An amount is split in proportion to its overlap. A record of 2.0 over
                    // 10:00–10:10 adds 2.0 × 300 / 600 = 1.0 to the step 10:05–10:10.
                    Neerslag += Regenmeter.Neerslag * Regenmeter.DatumRange.GetIntersection(RadarRange).Duration.TotalSeconds / Regenmeter.DatumRange.Duration.TotalSeconds;
                }
                // One value is added per radar step, so steps with no overlapping record get 0.
                ViewModel.RadarInstellingen.RegenmeterWaarden.Add(new RegenmeterWaarde
                {
                    Datum = ViewModel.RadarInstellingen.DatumBegin.AddMinutes(n * 5),
                    Neerslag = Neerslag
                });
            }
            //Werkbestanden sluiten en vrijgeven van geheugenruimte
            Sheet = null;

            // Failures while closing are swallowed, so cleanup errors do not turn a finished
            // import into the error path.
            try
            {
                Werkboek.Close(null, null, null);
                // Releasing the COM reference lets the hidden Excel process end once Quit has run.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(Werkboek);
                Werkboek = null;
            }
            catch (System.Exception)
            {
            }

            try
            {
                ExcelApplicatie.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(ExcelApplicatie);
                ExcelApplicatie = null;
            }
            catch (System.Exception)
            {
            }
            // The first collection queues finalizers for the remaining COM wrappers. Waiting runs
            // them, and the second pass collects what they freed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
