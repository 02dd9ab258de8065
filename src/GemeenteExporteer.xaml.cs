/*
 * Dialog window that takes a date range and writes a CSV of 5-minute values for every radar cell
 * of one municipality, downloading the data month by month. Pressing export closes the window with
 * a positive result, opens a progress dialog on the owner window, and starts a BackgroundWorker
 * for the per-cell export. The worker clamps the dates to the view model's range, creates a folder
 * for the municipality and the range, and updates the progress dialog after each cell. When the
 * worker finishes, the dialog closes and an error or success message is shown; after success the
 * export folder is opened.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for GemeenteExporteer.xaml
    /// </summary>
    public partial class GemeenteExporteer : MetroWindow, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Taken from the DataContext in WindowLoaded. The export and the completion handler both
        /// use it, so the window must load with a ViewModel as its DataContext before an export
        /// starts.
        /// </summary>
        private ViewModel ViewModel;
        /// <summary>
        /// Set in ExporteerNaarExcel before the worker starts, then used by the worker and by the
        /// completion handler.
        /// </summary>
        private ProgressDialogController VoortgangsDialoog;
        private Gemeente Gemeente;
        private DateTime _datumBegin;
        private DateTime _datumEind;
        /// <summary>
        /// Both dates raise PropertyChanged so listeners see changes, including the clamping the
        /// worker does.
        /// </summary>
        public DateTime DatumBegin { get { return _datumBegin; } set { _datumBegin = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DatumBegin")); } }
        public DateTime DatumEind { get { return _datumEind; } set { _datumEind = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DatumEind")); } }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public GemeenteExporteer(Gemeente Gemeente)
        {
            InitializeComponent();
            this.Gemeente = Gemeente;
        }

        private void Exporteer(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes this window, so the dialogs that follow are shown on the
            // owner window.
            DialogResult = true;
            ExporteerNaarExcel();
        }
        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            // The owner must be a MetroWindow; otherwise window is null and the next line throws.
            MetroWindow window = ((Window)this).Owner as MetroWindow;
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(window, title, message, dialogStyle, window.MetroDialogOptions);
        }
        public async Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            MetroWindow window = ((Window)this).Owner as MetroWindow;
            window.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // The false argument shows the progress dialog without a cancel button, so the export
            // can't be stopped from it.
            return await DialogManager.ShowProgressAsync(window, title, message, false, window.MetroDialogOptions);
        }

        private async void ExporteerNaarExcel()
        {
            // The progress dialog is awaited first, so VoortgangsDialoog is set before the worker
            // that uses it starts.
            VoortgangsDialoog = await ShowProgressMessage("EXPORTEER", "Bezig met het exporteren naar Excel.", MessageDialogStyle.Affirmative);
            System.ComponentModel.BackgroundWorker ExportThread = new System.ComponentModel.BackgroundWorker();
            ExportThread.WorkerReportsProgress = true;
            ExportThread.DoWork += new System.ComponentModel.DoWorkEventHandler(ExporteerBladen);
            ExportThread.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(ExportThreadUpdate);
            ExportThread.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(ExportThreadCompleet);
            ExportThread.RunWorkerAsync();
        }

        private void ExportThreadUpdate(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            VoortgangsDialoog.SetProgress((double)e.ProgressPercentage / 100);
        }

        private async void ExportThreadCompleet(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // This handler runs on the thread that started the worker. The progress dialog is
            // closed before a message dialog is shown on the same owner.
            await VoortgangsDialoog.CloseAsync();
            // An exception thrown in ExporteerBladen, such as a failed download or file write,
            // arrives here as e.Error.
            if (e.Error != null)
            {
                await ShowMessage("EXPORTEER", "Er is een fout opgetreden bij het exporteren.", MessageDialogStyle.Affirmative);
                return;
            }
            await ShowMessage("EXPORTEER", "Resultaten geëxporteerd naar Excel.", MessageDialogStyle.Affirmative);
            // Opens the top-level export folder through the shell, not the folder for this
            // municipality or date range.
            System.Diagnostics.Process.Start(Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "export"));
        }
        /// <summary>
        /// De daadwerkelijke export naar de bladen
        /// </summary>
        private void ExporteerBladen(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            char[] splitter = new char[] { ' ' };
            //Datum controle
            if(DatumBegin < ViewModel.DatumBegin)
            {
                // Clamps the chosen range to the range the view model holds. For example, a chosen
                // start before the view model's start is moved up to that start.
                DatumBegin = ViewModel.DatumBegin;
            }
            if(DatumEind > ViewModel.DatumEind)
            {
                DatumEind = ViewModel.DatumEind;
            }
            string ExportPad = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "export");
            string ExportGemeentePad = Path.Combine(ExportPad, Gemeente.Omschrijving);
            // Files go under export, then the municipality's Omschrijving, then a folder named
            // with both dates as yyyyMMdd joined by an underscore.
            string ExportDatumPad = Path.Combine(ExportGemeentePad, DatumBegin.ToString("yyyyMMdd") + "_" + DatumEind.ToString("yyyyMMdd"));
            if (Directory.Exists(ExportPad) == false)
            {
                Directory.CreateDirectory(ExportPad);
            }
            if (Directory.Exists(ExportGemeentePad) == false)
            {
                Directory.CreateDirectory(ExportGemeentePad);
            }
            if (Directory.Exists(ExportDatumPad) == false)
            {
                Directory.CreateDirectory(ExportDatumPad);
            }
            foreach (RadarVak Vak in Gemeente.RadarVakken)
            {
                //Het Document voor de huidige gemeente
                string BestandsNaam = Vak.X.ToString() + "_" + Vak.Y.ToString();
                string Inhoud = string.Empty;
                // One CSV is written per radar cell, named after its X and Y values.
                string EindBestandsLocatie = Path.Combine(ExportDatumPad, BestandsNaam + ".csv");
                StringBuilder Document = new StringBuilder();
                DateTime Begindatum;
                Begindatum = new DateTime();
                //Inleiden met korte dag tijdstip anders 
                string TijdRij = "*";
                string DatumRij = "datum";
                // Two header rows with 288 five-minute columns for a full day. The first row holds
                // each slot's start time, from 00:00 to 23:55. The second row holds each slot's
                // end time, from 00:05 up to 00:00 of the next day.
                for (int Tijdstip = 0; Tijdstip < 288; Tijdstip++)
                {
                    TijdRij += ";" + Begindatum.AddMinutes(5 * Tijdstip).ToString("HH:mm");
                    DatumRij += ";" + Begindatum.AddMinutes(5 * (Tijdstip + 1)).ToString("HH:mm");
                }
                Document.AppendLine(TijdRij);
                Document.AppendLine(DatumRij);
                //De eerste maand downloaden
                using (WebClient client = new WebClient())
                {
                    // One space-separated file per cell per month, with year and month
                    // unpadded (month 3 gives "/3/"). A download failure ends the export with
                    // an error.
                    Inhoud = client.DownloadString("http://neerslagdata.example/radar25/" + DatumBegin.Year + "/" + DatumBegin.Month + "/" + BestandsNaam + ".txt");
                }
                // Splitting on spaces with empty entries dropped means repeated spaces don't
                // create empty tokens.
                string[] Bladen = Inhoud.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                // The loop walks 5-minute slots from midnight on the first of the begin month,
                // matching Index 0 of the monthly file. Slots before DatumBegin move Index forward
                // but are not written.
                DateTime Datum = new DateTime(DatumBegin.Year, DatumBegin.Month, 1);
                //Standaard Index
                int Index = 0;
                // Regel builds one CSV row: the day as yyyyMMdd, followed by one value per slot.
                string Regel = Datum.ToString("yyyyMMdd");
                // Shows whether a row may still be unwritten when the loop ends.
                bool RegelVulling = false;
                //Dat is ongeveer het aantal dagen te doorlopen, waar het dataset beschikbaar is
                while (Datum <= DatumEind && Datum < ViewModel.DatumEind)
                {
                    RegelVulling = true;
                    DateTime temp = Datum;
                    // True when Datum lands exactly on midnight of a month's first day. The first
                    // pass starts there too, so it also takes this branch. Each month's file
                    // restarts at Index 0.
                    if (Datum.AddMinutes(-5).Month.Equals(Datum.Month) == false)
                    {
                        using (WebClient client = new WebClient())
                        {
                            Inhoud = client.DownloadString("http://neerslagdata.example/radar25/" + Datum.Year + "/" + Datum.Month + "/" + BestandsNaam + ".txt");
                        }
                        Bladen = Inhoud.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                        Index = 0;
                    }
                    // Once a month's tokens run out, slots still advance but add no value to the
                    // row.
                    if (Index < Bladen.Count())
                    {
                        double TemperatuurBlad = 0;
                        double.TryParse(Bladen[Index], NumberStyles.Any, CultureInfo.InvariantCulture, out TemperatuurBlad);
                        // A negative token stands for a run of zero slots. For example, -3 writes
                        // ;0 for three consecutive 5-minute slots but uses up a single token.
                        if (TemperatuurBlad < 0)
                        {
                            // Each slot in the run goes through the same day check as a single
                            // value. For example, -3 starting at 23:50 adds ;0 for 23:50 and
                            // 23:55, writes that day's row when temp reaches 00:00, and puts the
                            // third ;0 on the next day's row.
                            for (int dagen = 0; dagen < Math.Abs(TemperatuurBlad); dagen++)
                            {
                                // Only slots in [DatumBegin, DatumEind) are written, so slots from
                                // DatumEind onward are left out.
                                if (temp >= DatumBegin && temp < DatumEind)
                                {
                                    Regel += ";0";
                                }
                                temp = temp.AddMinutes(5);
                                // The slot just passed ended the day. The row is written if that
                                // slot was in range, and a new row starts with the new day's date.
                                if(temp.AddMinutes(-5).Day.Equals(temp.Day) == false)
                                {
                                    if (temp.AddMinutes(-5) >= DatumBegin && temp.AddMinutes(-5) < DatumEind)
                                    {
                                        Document.AppendLine(Regel);
                                        RegelVulling = false;
                                    }
                                    Regel = temp.ToString("yyyyMMdd");
                                }
                            }
                        }
                        else
                        {
                            // A zero or positive token is one slot's value. It is written with
                            // invariant culture, so its decimal separator is a dot and can't clash
                            // with the ; separator.
                            if (temp >= DatumBegin && temp < DatumEind)
                            {
                                Regel += ";" + TemperatuurBlad.ToString(CultureInfo.InvariantCulture);
                            }
                            temp = temp.AddMinutes(5);
                            if(temp.AddMinutes(-5).Day.Equals(temp.Day) == false)
                            {
                                if (temp.AddMinutes(-5) >= DatumBegin && temp.AddMinutes(-5) < DatumEind)
                                {
                                    Document.AppendLine(Regel);
                                    RegelVulling = false;
                                }
                                Regel = temp.ToString("yyyyMMdd");
                            }
                        }
                    }
                    else
                    {
                        temp = temp.AddMinutes(5);
                        if(temp.AddMinutes(-5).Day.Equals(temp.Day) == false)
                        {
                            if (temp.AddMinutes(-5) >= DatumBegin && temp.AddMinutes(-5) < DatumEind)
                            {
                                Document.AppendLine(Regel);
                                RegelVulling = false;
                            }
                            Regel = temp.ToString("yyyyMMdd");
                        }
                    }
                    // Datum jumps to temp, so a run of n zeros moves the loop forward n slots
                    // while Index moves forward by only one token.
                    Datum = temp;
                    Index++;
                }
                // Writes the last row if the loop stopped before a day boundary wrote it.
                if (RegelVulling)
                {
                    Document.AppendLine(Regel);
                }
                File.WriteAllText(EindBestandsLocatie, Document.ToString());
                // Progress counts finished cells. IndexOf returns the cell's first position in the
                // list, so with 4 cells the second one reports 2/4 and 0.5.
                VoortgangsDialoog.SetMessage("Bezig met het exporteren naar Excel." + Environment.NewLine + Environment.NewLine + "Huidige vak: " + (Gemeente.RadarVakken.IndexOf(Vak) + 1) + "/" + Gemeente.RadarVakken.Count);
                VoortgangsDialoog.SetProgress((double)(Gemeente.RadarVakken.IndexOf(Vak) + 1) / (double)Gemeente.RadarVakken.Count);
            }
        }
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel = DataContext as ViewModel;
            DatumBegin = this.ViewModel.DatumBegin;
            DatumEind = this.ViewModel.DatumEind;
        }
    }
}
