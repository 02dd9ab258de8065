/*
 * Imports rain-gauge files as showers (Bui), lists, draws and deletes them, exports rain-gauge and
 * radar series to Excel, takes screenshots and starts the staged loading of radar counts for the
 * main window. Long jobs run in a BackgroundWorker: its DoWork builds a hidden Excel workbook or
 * reads files, and its RunWorkerCompleted handler, back on the UI thread, closes the progress
 * dialog held in VoortgangsDialoog, reports success or failure and opens the output folder.
 * ExcelApplicatie, Werkboek and Sheet are fields shared by every import and export, so only one
 * such job should hold them at a time. Each path releases them through COM and then forces two
 * garbage collections. Showers live in ViewModel.Buien and are stored as .valnemex XML files under
 * ProjectenDirectory/_buien, and each refresh of BuienTabel shows only those whose location lies
 * inside the map's visible rectangle.
 */
using System;
using System.Linq;
using MahApps.Metro.Controls.Dialogs;

namespace ValneMex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow
    {
        /// <summary>
        /// Runs on the UI thread when the import worker started by BuiToevoegen ends. e.Error holds
        /// any exception thrown in DoWork, including one from ImporteerBui. The progress dialog is
        /// awaited closed before any message is shown.
        /// </summary>
        private async void ImporteerBuiCompleet(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            await this.VoortgangsDialoog.CloseAsync();
            if (e.Error != null)
            {
                // After a failure the Excel objects may still be open from DoWork. The sheet
                // reference is dropped, and the workbook and the application are released each in
                // its own try, so a null field or a failed Close does not stop Excel from being
                // quit.
                this.Sheet = null;
                try
                {
                    this.Werkboek.Close();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.Werkboek);
                    this.Werkboek = null;
                }
                catch (Exception)
                {
                }
                try
                {
                    this.ExcelApplicatie.Quit();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.ExcelApplicatie);
                    this.ExcelApplicatie = null;
                }
                catch (Exception)
                {
                }
                // Two collect-and-wait rounds let the finalizers of the released COM wrappers run,
                // then collect what those finalizers freed, so no leftover reference keeps the
                // hidden Excel process alive.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                await this.ShowMessage("IMPORTEREN", "Er is een fout opgetreden bij het importeren.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            }
            else
            {
                //Buien tekenen.
                this.BuienTabel.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<Bui>(this.ViewModel.Buien.Where(Parameter => this.BuienKaart.BoundingRectangle.Intersects(new Microsoft.Maps.MapControl.WPF.LocationRect(new System.Collections.Generic.List<Microsoft.Maps.MapControl.WPF.Location> { Parameter.Location }))));
                // The table was just rebuilt from the showers whose Location falls inside
                // BuienKaart's current bounding rectangle. BuienTekenen then redraws every shower
                // in ViewModel.Buien on the map, not only the visible ones.
                this.BuienTekenen();
                await this.ShowMessage("IMPORTEREN", "Bui geimporteerd vanuit Excel.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
                // Process.Start on a directory path opens that folder in the shell.
                System.Diagnostics.Process.Start(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_buien"));
            }
        }

        /// <summary>
        /// F12 makes a screenshot of the window.
        /// </summary>
        private void WindowHotkey(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F12)
            {
                this.ScreenshotMaken(sender, e);
            }
        }

        /// <summary>
        /// Asks for a scale factor and takes a screenshot with it. ShowInputAsync yields null when
        /// the dialog is cancelled, and int.TryParse leaves Factor at 0 on bad input, so only a
        /// positive whole number leads to a screenshot. The continuation runs on a thread-pool
        /// thread, which is why rendering is sent back through Dispatcher.Invoke.
        /// </summary>
        private void ScreenshotMaken(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ShowInputAsync("SCHERMDUMP MAKEN", "Geef een resolutie factor op (1-10).").ContinueWith(Parameter =>
                    {
                        if (Parameter.Result != null)
                        {
                            int Factor = 0;
                            int.TryParse(Parameter.Result, out Factor);
                            if (Factor > 0)
                            {
                                this.Dispatcher.Invoke(new System.Action(() => this.Screenshot(Factor)));
                            }
                        }
                    });
        }

        /// <summary>
        /// Renders the whole window into a PNG named by the current time as "yyyyMMdd HHmmss.png"
        /// in ProjectenDirectory/_screenshots, and creates that folder when it is absent.
        /// File.Create replaces a file of the same name, so two shots within one second keep only
        /// the later one.
        /// </summary>
        private void Screenshot(int Factor)
        {
            string Map = System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_screenshots");
            string Bestand = System.IO.Path.Combine(Map, DateTime.Now.ToString("yyyyMMdd HHmmss") + ".png");
            System.Windows.Rect Surface = System.Windows.Media.VisualTreeHelper.GetDescendantBounds(this);
            if (!System.IO.Directory.Exists(Map))
            {
                System.IO.Directory.CreateDirectory(Map);
            }

            // Pixel size and DPI are both scaled by Factor, so WPF draws the same layout at a
            // higher resolution: with Factor 2, an 800 by 600 window gives a 1600 by 1200 bitmap
            // at 192 DPI. ActualWidth is cast to int before the multiply, so 800.6 becomes 800 and
            // then 1600.
            System.Windows.Media.Imaging.RenderTargetBitmap RenderBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)this.ActualWidth * Factor, (int)this.ActualHeight * Factor, 96 * Factor, 96 * Factor, System.Windows.Media.PixelFormats.Pbgra32);

            RenderBitmap.Render(this);
            System.Windows.Media.Imaging.PngBitmapEncoder Enc = new System.Windows.Media.Imaging.PngBitmapEncoder();
            Enc.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(RenderBitmap));
            using (System.IO.FileStream Stream = System.IO.File.Create(Bestand))
            {
                Enc.Save(Stream);
            }
        }

        //Buien.
        private void BuiSelecteren(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the event handled stops the mouse event from bubbling further up from the
            // row.
            e.Handled = true;
            int Index = (sender as System.Windows.Controls.DataGridRow).GetIndex();
            // The shower is taken from the grid's selected item; the as-cast gives null for any
            // other object.
            Bui Item = this.BuienTabel.SelectedItem as Bui;
            // Only one log window is kept: an open one is closed before a new Logboek for this
            // shower is created. The new window gets the main window's DataContext, so it binds to
            // the same view model.
            if (this.Logboek != null)
            {
                this.Logboek.Close();
                this.Logboek = null;
            }
            this.Logboek = new Logboek(Item) { DataContext = this.DataContext };
            this.Logboek.Show();
            // The shower's place and module are copied into RadarInstellingen before the file is
            // opened, so the radar settings describe this shower when the search runs later.
            this.ViewModel.RadarInstellingen.Gemeente = Item.Gemeente;
            this.ViewModel.RadarInstellingen.Locatie = Item.Locatie;
            this.ViewModel.RadarInstellingen.ModuleNaam = Item.ModuleNaam;
            this.ViewModel.RadarInstellingen.ModuleType = Item.ModuleType;
            // The file name is the same one BuiVerwijderen deletes: Gemeente and Locatie without
            // colons, then Datum without slashes, colons and spaces, joined by underscores. For
            // example, a Datum in the form "yyyy/MM/dd HH:mm:ss" becomes "yyyyMMddHHmmss". If the
            // file is missing, XmlDocument.Load throws out of this handler.
            this.BestandOpenen(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_buien", Item.Gemeente.Replace(":", "") + "_" + Item.Locatie.Replace(":", "") + "_" + Item.Datum.Replace("/", "").Replace(":", "").Replace(" ", "") + ".valnemex"));
            // Invoke from the UI thread switches the menu at once, before the search is queued
            // below.
            this.Dispatcher.Invoke(new System.Action(() => this.Menu.SelectedItem = this.Radarmetingen));
            // RadarZoeken is queued at Loaded priority, which is below Render and DataBind. It
            // therefore runs after the switch to the Radarmetingen page has been processed, not
            // inside this click.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new System.Action(() => this.RadarZoeken(this, new EventArgs())));
        }

        /// <summary>
        /// Loads a .valnemex file into RadarInstellingen. A file with a bui element supplies its
        /// rain-gauge series and coordinates; otherwise the radar element supplies the coordinates
        /// and a begin and end date. Load sits outside the try, so an unreadable or malformed file
        /// throws to the caller. Inside the try, any failure such as a missing attribute is
        /// swallowed and keeps whatever was already set. Offline becomes true in every case that
        /// gets past Load.
        /// </summary>
        private void BestandOpenen(string BestandPad)
        {
            this.RadarOntgrendelen(this, new EventArgs());
            System.Xml.XmlDocument Document = new System.Xml.XmlDocument();
            Document.Load(BestandPad);

            try
            {
                // Raster is reset to "15" before either branch runs.
                this.ViewModel.RadarInstellingen.Raster = "15";
                System.Xml.XmlNode BuiNode = Document.SelectSingleNode("//bui");
                if (BuiNode != null)
                {
                    //Bui.
                    System.Xml.XmlNodeList WaardeListNode = Document.SelectNodes("//bui//neerslag");
                    // The first neerslag node gives DatumBegin and the last gives DatumEind. With
                    // three nodes, Counter is 0 at the first node and reaches 3, equal to Count,
                    // after the third. A single node sets both to the same time, and a date that
                    // fails to parse becomes DateTime.MinValue.
                    int Counter = 0;
                    foreach (System.Xml.XmlNode WaardeNode in WaardeListNode)
                    {
                        DateTime Datum;
                        DateTime.TryParseExact(WaardeNode.Attributes["datum"].Value, "yyyyMMdd HH:mm", null, System.Globalization.DateTimeStyles.None, out Datum);
                        if (Counter.Equals(0))
                        {
                            this.ViewModel.RadarInstellingen.DatumBegin = Datum;
                        }
                        double Waarde = 0;
                        double.TryParse(WaardeNode.Attributes["waarde"].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Waarde);
                        // Each value is appended to RegenmeterWaarden as it stands, because this
                        // method does not clear the list. RegenmeterExport writes out whatever the
                        // list holds.
                        this.ViewModel.RadarInstellingen.RegenmeterWaarden.Add(new RegenmeterWaarde() { Datum = Datum, Neerslag = Waarde });
                        Counter++;
                        if (Counter.Equals(WaardeListNode.Count))
                        {
                            this.ViewModel.RadarInstellingen.DatumEind = Datum;
                        }
                    }
                    this.ViewModel.RadarInstellingen.Breedtegraad = BuiNode.Attributes["breedtegraad"].Value;
                    this.ViewModel.RadarInstellingen.Lengtegraad = BuiNode.Attributes["lengtegraad"].Value;
                }
                else
                {
                    //Radarmetingen.
                    System.Xml.XmlNode RadarNode = Document.SelectSingleNode("//radar");
                    // If the file has neither element, RadarNode is null. The
                    // NullReferenceException is then swallowed by the empty catch, and the
                    // coordinates and dates stay unchanged.
                    this.ViewModel.RadarInstellingen.Breedtegraad = RadarNode.Attributes["breedtegraad"].Value;
                    this.ViewModel.RadarInstellingen.Lengtegraad = RadarNode.Attributes["lengtegraad"].Value;
                    DateTime DatumBegin, DatumEind;
                    DateTime.TryParseExact(RadarNode.Attributes["datum_begin"].Value, "yyyyMMdd HH:mm", null, System.Globalization.DateTimeStyles.None, out DatumBegin);
                    DateTime.TryParseExact(RadarNode.Attributes["datum_eind"].Value, "yyyyMMdd HH:mm", null, System.Globalization.DateTimeStyles.None, out DatumEind);
                    this.ViewModel.RadarInstellingen.DatumBegin = DatumBegin;
                    this.ViewModel.RadarInstellingen.DatumEind = DatumEind;
                }
            }
            catch
            { }
            this.Offline = true;
        }

        /// <summary>
        /// Imports a rain-gauge file chosen by the user as showers. For Excel files the user is
        /// first asked for a municipality. Then, on a worker thread, an extract is written to a new
        /// Excel workbook and ImporteerBui is called with the file name and that municipality. The
        /// municipality stays empty for CSV files or a cancelled prompt. ImporteerBuiCompleet
        /// handles the end of the job.
        /// </summary>
        private async void BuiToevoegen(object sender, System.Windows.RoutedEventArgs e)
        {
            //Datum op tijdzone opgemaakt naar Amsterdam zetten. Dan kan het sporen.
            Microsoft.Win32.OpenFileDialog RegenmeterBestand = new Microsoft.Win32.OpenFileDialog() { Filter = "Excel (*.xlsx)|*.xlsx|Excel 97-2003 (*.xls)|*.xls|CSV (*.csv)|*.csv" };
            // ShowDialog returns a nullable bool that is true only when the user confirms, so
            // .Value is false on cancel and nothing happens.
            if (RegenmeterBestand.ShowDialog().Value)
            {
                //Gemeente invoeren.
                string NetatmoGemeente = string.Empty;
                // The extension test is ordinal and case-sensitive, so only lower-case ".xlsx" and
                // ".xls" count as Excel, both here and in DoWork.
                if (System.IO.Path.GetExtension(RegenmeterBestand.FileName).Equals(".xlsx") || System.IO.Path.GetExtension(RegenmeterBestand.FileName).Equals(".xls"))
                {
                    // Awaiting the continuation makes NetatmoGemeente hold the answer before the
                    // import starts. A cancelled prompt gives null and leaves it empty.
                    await this.ShowInputAsync("BUI TOEVOEGEN", "Geef een gemeente op.").ContinueWith(Parameter =>
                    {
                        if (Parameter.Result != null)
                        {
                            NetatmoGemeente = Parameter.Result;
                        }
                    });
                }
                
                //Importeren.
                await this.Dispatcher.BeginInvoke(new System.Action(async delegate
                {
                    // The progress dialog is stored in VoortgangsDialoog so that
                    // ImporteerBuiCompleet can close it. The outer await on BeginInvoke ends when
                    // this async delegate reaches its first await, not when the import ends.
                    this.VoortgangsDialoog = await this.ShowProgressMessage("BUIEN IMPORTEREN", "Bezig met importeren van de buien vanuit Excel.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
                    System.ComponentModel.BackgroundWorker Achtergrondtaak = new System.ComponentModel.BackgroundWorker();
                    Achtergrondtaak.WorkerReportsProgress = false;
                    Achtergrondtaak.DoWork += delegate
                    {
                        // Excel extensions are first copied into a workbook of their own; then
                        // ImporteerBui imports the chosen file, Excel or CSV, as a shower.
                        if (System.IO.Path.GetExtension(RegenmeterBestand.FileName).Equals(".xlsx") || System.IO.Path.GetExtension(RegenmeterBestand.FileName).Equals(".xls"))
                        {
                            //Excel.
                            this.ExcelApplicatie = new Microsoft.Office.Interop.Excel.Application() { Visible = false, DisplayAlerts = false };
                            // Workbooks.Add creates a new workbook. A sheet named after the chosen
                            // file is added after the last sheet, the sheet at position one is
                            // deleted, and Worksheets[1] becomes the working sheet.
                            this.Werkboek = this.ExcelApplicatie.Workbooks.Add(Type.Missing);
                            this.Werkboek.Worksheets.Add(After: this.Werkboek.Sheets[this.Werkboek.Sheets.Count]).Name = System.IO.Path.GetFileNameWithoutExtension(RegenmeterBestand.FileName);
                            this.Werkboek.Worksheets[1].Delete();
                            this.Sheet = this.Werkboek.Worksheets[1] as Microsoft.Office.Interop.Excel.Worksheet;

                            //Velden.
                            this.Sheet.Cells[1, 1] = "LocatieNaam";
                            // Rows 1 to 3 form the header shared with the rain-gauge and radar
                            // exports: field names, then the location, coordinates and module from
                            // RadarInstellingen, then the column titles. Data starts at row 4.
                            this.Sheet.Cells[1, 2] = "X-Long";
                            this.Sheet.Cells[1, 3] = "Y-Lat";
                            this.Sheet.Cells[1, 4] = "ModuleNaam";
                            this.Sheet.Cells[1, 5] = "ModuleType";
                            this.Sheet.Cells[2, 1] = this.ViewModel.RadarInstellingen.Locatie;
                            this.Sheet.Cells[2, 2] = this.ViewModel.RadarInstellingen.Lengtegraad;
                            this.Sheet.Cells[2, 3] = this.ViewModel.RadarInstellingen.Breedtegraad;
                            this.Sheet.Cells[2, 4] = this.ViewModel.RadarInstellingen.ModuleNaam;
                            this.Sheet.Cells[2, 5] = this.ViewModel.RadarInstellingen.ModuleType;
                            this.Sheet.Cells[3, 1] = "Tijd relatief";
                            this.Sheet.Cells[3, 2] = "Tijdzone : Europe/Amsterdam";
                            this.Sheet.Cells[3, 3] = "Neerslag (mm/dt)";
                            // Reads the chosen file as text and splits it on CRLF or LF. It keeps
                            // lines that start with "2" and contain ".xml", or start with "'2" and
                            // contain ".xml'", with the ".xml" test made on the lower-cased line.
                            // Each kept line is split on tabs, and the records are ordered by
                            // their first field as text.
                            System.Linq.IOrderedEnumerable<string[]> ExcelData = System.IO.File.ReadAllText(RegenmeterBestand.FileName).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).Where(Parameter => (Parameter.StartsWith("'2") && Parameter.ToLower().Contains(".xml'")) || (Parameter.StartsWith("2") && Parameter.ToLower().Contains(".xml"))).Select(Parameter => Parameter.Split(new char[] { '\t' })).OrderBy(Parameter => Parameter[0]);
                            TimeZoneInfo CentralEuropeTime = System.TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                            foreach (string[] Record in ExcelData)
                            {
                                // Builds one shower per record. Each field that does not end in
                                // ".XML'" (upper case, checked as is) is parsed and added to the
                                // total. Every such pass also sets DatumBegin from the first field
                                // and DatumEind from the last, both parsed as "yyyyMMdd HHmm" with
                                // quotes removed. An exception in a field is swallowed, and the
                                // loop moves on.
                                Bui BuiInfo = new Bui();
                                BuiInfo.Neerslag = 0;
                                foreach (string Veld in Record)
                                {
                                    try
                                    {
                                        if (Veld.EndsWith(".XML'"))
                                        {
                                        }
                                        else
                                        {
                                            double Neerslag;
                                            // The field has a decimal dot and is parsed with the
                                            // invariant culture. A field that does not parse adds
                                            // 0 to the total.
                                            double.TryParse(Veld, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Neerslag);

                                            DateTime XmlDatumTijd;
                                            DateTime.TryParseExact(Record[0].Replace("'", ""), "yyyyMMdd HHmm", null, System.Globalization.DateTimeStyles.None, out XmlDatumTijd);
                                            // First() and ElementAt(0) are the same element, so
                                            // this test holds on every pass. The same is true of
                                            // Last() and the final element below.
                                            if (Record.First().Equals(Record.ElementAt(0)))
                                            {
                                                BuiInfo.DatumBegin = XmlDatumTijd;
                                            }
                                            DateTime XmlDatumTijdLast;
                                            DateTime.TryParseExact(Record.Last().Replace("'", ""), "yyyyMMdd HHmm", null, System.Globalization.DateTimeStyles.None, out XmlDatumTijdLast);
                                            if (Record.Last().Equals(Record.ElementAt(Record.Length - 1)))
                                            {
                                                BuiInfo.DatumEind = XmlDatumTijdLast;
                                            }
                                            // Each value is rounded to two decimals before it is
                                            // added. Math.Round rounds halves to even, so 0.456
                                            // adds 0.46 and 0.125 adds 0.12.
                                            BuiInfo.Neerslag += Math.Round(Neerslag, 2);
                                            // Duur is the span from the first field to the last in
                                            // whole hours, rounded, so 2 h 35 min gives 3. It is
                                            // recomputed after every field.
                                            BuiInfo.Duur = (int)Math.Round((BuiInfo.DatumEind - BuiInfo.DatumBegin).TotalHours);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                //Bui opslaan.
                                if (this.ViewModel.Buien.Where(Parameter => Parameter.Datum.Equals(BuiInfo.Datum)).Count().Equals(0))
                                {
                                    // A shower is kept only when no shower in ViewModel.Buien has
                                    // an equal Datum.
                                    this.ViewModel.Buien.Add(BuiInfo);
                                    // The row is 4 plus the position of the first filtered line
                                    // that contains the record's first field. Positions are
                                    // counted in file order, not in the sorted order, so each row
                                    // mirrors its line's place in the file. Column 1 gets that
                                    // first field as read.
                                    this.Sheet.Cells[4 + Array.FindIndex(System.IO.File.ReadAllText(RegenmeterBestand.FileName).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).Where(Parameter => (Parameter.StartsWith("'2") && Parameter.ToLower().Contains(".xml'")) || (Parameter.StartsWith("2") && Parameter.ToLower().Contains(".xml"))).ToArray(), Parameter => Parameter.Contains(Record[0])), 1] = Record[0];
                                    // Column 2 rebuilds the first field, quotes removed, as
                                    // yyyy/MM/dd HH:mm:00 from fixed character positions 0–3, 4–5,
                                    // 6–7, 8–9 and 10–11. A field shorter than 12 characters
                                    // throws here, outside the per-field try, and the import ends
                                    // with an error.
                                    this.Sheet.Cells[4 + Array.FindIndex(System.IO.File.ReadAllText(RegenmeterBestand.FileName).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).Where(Parameter => (Parameter.StartsWith("'2") && Parameter.ToLower().Contains(".xml'")) || (Parameter.StartsWith("2") && Parameter.ToLower().Contains(".xml"))).ToArray(), Parameter => Parameter.Contains(Record[0])), 2] = Record[0].Replace("'", "").Substring(0, 4) + "/" + Record[0].Replace("'", "").Substring(4, 2) + "/" + Record[0].Replace("'", "").Substring(6, 2) + " " + Record[0].Replace("'", "").Substring(8, 2) + ":" + Record[0].Replace("'", "").Substring(10, 2) + ":00";
                                    // Column 3 holds the shower's total with one decimal and a
                                    // dot, so 1.71 is written as "1.7".
                                    this.Sheet.Cells[4 + Array.FindIndex(System.IO.File.ReadAllText(RegenmeterBestand.FileName).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).Where(Parameter => (Parameter.StartsWith("'2") && Parameter.ToLower().Contains(".xml'")) || (Parameter.StartsWith("2") && Parameter.ToLower().Contains(".xml"))).ToArray(), Parameter => Parameter.Contains(Record[0])), 3] = BuiInfo.Neerslag.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                                }
                            }

                            // The sheet reference is dropped and the workbook is saved before it
                            // is closed. The release that follows uses the same guarded steps and
                            // double collection as ExcelVrijgeven.
                            this.Sheet = null;
                            this.Werkboek.Save();
                            try
                            {
                                this.Werkboek.Close();
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.Werkboek);
                                this.Werkboek = null;
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                this.ExcelApplicatie.Quit();
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.ExcelApplicatie);
                                this.ExcelApplicatie = null;
                            }
                            catch (Exception)
                            {
                            }
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                        // Called for both Excel and CSV files, after the Excel objects are
                        // released. An exception from it reaches ImporteerBuiCompleet as e.Error.
                        this.ImporteerBui(RegenmeterBestand.FileName, NetatmoGemeente);
                    };
                    // BackgroundWorker raises completion on the thread that called RunWorkerAsync,
                    // here the UI thread inside the dispatcher delegate.
                    Achtergrondtaak.RunWorkerCompleted += this.ImporteerBuiCompleet;
                    Achtergrondtaak.RunWorkerAsync();
                }));
            }
        }

        /// <summary>
        /// Removes the marked items of the shown archive list (radar events or showers) with
        /// their .valnemex files, then redraws the list and the map.
        /// </summary>
        private void BuiVerwijderen(object sender, System.Windows.RoutedEventArgs e)
        {
            // A reference comparison tells which archive tab is active: Gebeurtenissen means radar
            // events, and any other tab means showers.
            if (this.ArchiefControl.SelectedItem == this.Gebeurtenissen)
            {
                // ToList takes a snapshot of the marked items so they can be removed from the
                // collection inside the loop. A radar file is named Breedtegraad_Lengtegraad_
                // followed by DatumBegin as yyyyMMddHHmmss, in the _radar folder. File.Delete does
                // not throw when the file is absent.
                foreach (RadarGebeurtenis RadarGebeurtenis in this.ViewModel.RadarGebeurtenissen.Where(Parameter => Parameter.Verwijderen).ToList())
                {
                    System.IO.File.Delete(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_radar", RadarGebeurtenis.Breedtegraad + "_" + RadarGebeurtenis.Lengtegraad + "_" + RadarGebeurtenis.DatumBegin.ToString("yyyyMMddHHmmss") + ".valnemex"));
                    this.ViewModel.RadarGebeurtenissen.Remove(RadarGebeurtenis);
                }
                // The table is rebuilt from the remaining events inside the map's current bounds,
                // and the events are redrawn.
                this.GebeurtenissenTabel.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<RadarGebeurtenis>(this.ViewModel.RadarGebeurtenissen.Where(Parameter => this.RadarGebeurtenissenKaart.BoundingRectangle.Intersects(new Microsoft.Maps.MapControl.WPF.LocationRect(new System.Collections.Generic.List<Microsoft.Maps.MapControl.WPF.Location> { Parameter.Location }))));
                this.RadarGebeurtenissenTekenen();
            }
            else
            {
                // Same steps for showers; the file name matches the one BuiSelecteren opens.
                foreach (Bui Item in this.ViewModel.Buien.Where(Parameter => Parameter.Verwijderen).ToList())
                {
                    System.IO.File.Delete(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_buien", Item.Gemeente.Replace(":", "") + "_" + Item.Locatie.Replace(":", "") + "_" + Item.Datum.Replace("/", "").Replace(":", "").Replace(" ", "") + ".valnemex"));
                    this.ViewModel.Buien.Remove(Item);
                }
                this.BuienTabel.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<Bui>(this.ViewModel.Buien.Where(Parameter => this.BuienKaart.BoundingRectangle.Intersects(new Microsoft.Maps.MapControl.WPF.LocationRect(new System.Collections.Generic.List<Microsoft.Maps.MapControl.WPF.Location> { Parameter.Location }))));
                this.BuienTekenen();
            }
        }

        /// <summary>
        /// BuienSelecteren and BuienDeselecteren are button handlers that set or clear the removal
        /// mark on every row shown, through BuienMarkeren.
        /// </summary>
        private void BuienSelecteren(object sender, System.Windows.RoutedEventArgs e)
        {
            this.BuienMarkeren(true);
        }

        private void BuienDeselecteren(object sender, System.Windows.RoutedEventArgs e)
        {
            this.BuienMarkeren(false);
        }

        /// <summary>
        /// Marks or unmarks every item of the shown archive list for removal.
        /// </summary>
        private void BuienMarkeren(bool Verwijderen)
        {
            if (this.ArchiefControl.SelectedItem == this.Gebeurtenissen)
            {
                // Only rows held by the table are marked, and those are the items inside the map
                // view. Items outside the view keep their flag, and BuiVerwijderen removes every
                // item whose flag is set.
                foreach (RadarGebeurtenis RadarGebeurtenis in this.GebeurtenissenTabel.Items)
                { RadarGebeurtenis.Verwijderen = Verwijderen; }
            }
            else
            {
                foreach (Bui Item in this.BuienTabel.Items)
                { Item.Verwijderen = Verwijderen; }
            }
        }

        /// <summary>
        /// Loads each .valnemex file in ProjectenDirectory/_buien into ViewModel.Buien, adding to
        /// what is already there. It then fills BuienTabel with the showers inside the map's
        /// bounds. A missing folder only skips the reading step.
        /// </summary>
        private void BuienInlezen()
        {
            string RapportMap = System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "_buien");
            if (System.IO.Directory.Exists(RapportMap))
            {
                string[] Bestanden = System.IO.Directory.GetFiles(RapportMap);
                foreach (string Bestand in Bestanden)
                {
                    // Only ".valnemex" files are read. A file that fails partway is skipped, and
                    // the Item is not added.
                    if (System.IO.Path.GetExtension(Bestand).Equals(".valnemex"))
                    {
                        Bui Item = new Bui();
                        //Rapport inlezen.
                        System.Xml.XmlDocument Document = new System.Xml.XmlDocument();
                        try
                        {
                            Document.Load(Bestand);
                            System.Xml.XmlNode BuiNode = Document.SelectSingleNode("//bui");
                            System.Xml.XmlNodeList WaardeListNode = Document.SelectNodes("//bui//neerslag");

                            // Reads the attributes of the bui element. A missing element or
                            // attribute throws, and the empty catch drops this file.
                            Item.Gemeente = BuiNode.Attributes["gemeente"].Value;
                            Item.Locatie = BuiNode.Attributes["locatie"].Value;
                            Item.Datum = BuiNode.Attributes["datum"].Value;
                            Item.ModuleNaam = BuiNode.Attributes["modulenaam"].Value;
                            Item.ModuleType = BuiNode.Attributes["moduletype"].Value;
                            double Waarde = 0;
                            int Counter = 0;
                            // As in BestandOpenen, the first neerslag node sets DatumBegin and the
                            // last sets DatumEind, while all values are summed.
                            foreach (System.Xml.XmlNode WaardeNode in WaardeListNode)
                            {
                                DateTime Datum;
                                DateTime.TryParseExact(WaardeNode.Attributes["datum"].Value, "yyyyMMdd HH:mm", null, System.Globalization.DateTimeStyles.None, out Datum);
                                if (Counter.Equals(0))
                                {
                                    Item.DatumBegin = Datum;
                                }
                                double Neerslag = 0;
                                double.TryParse(WaardeNode.Attributes["waarde"].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Neerslag);
                                Waarde += Neerslag;
                                Counter++;
                                if (Counter.Equals(WaardeListNode.Count))
                                {
                                    Item.DatumEind = Datum;
                                }
                            }
                            Item.Breedtegraad = BuiNode.Attributes["breedtegraad"].Value;
                            Item.Lengtegraad = BuiNode.Attributes["lengtegraad"].Value;
                            // The stored sum is divided by 10000 to give the total, the same
                            // divisor the exports use: values 2500 and 7500 give 1.0. Duur then
                            // rounds the span to whole hours.
                            Item.Neerslag = Waarde / 10000;
                            Item.Duur = (int)Math.Round((Item.DatumEind - Item.DatumBegin).TotalHours);
                            this.ViewModel.Buien.Add(Item);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            this.BuienTabel.ItemsSource = new System.Collections.ObjectModel.ObservableCollection<Bui>(this.ViewModel.Buien.Where(Parameter => this.BuienKaart.BoundingRectangle.Intersects(new Microsoft.Maps.MapControl.WPF.LocationRect(new System.Collections.Generic.List<Microsoft.Maps.MapControl.WPF.Location> { Parameter.Location }))));
        }

        private void BuienTekenen()
        {
            // Redraws the shower layer from scratch. A white rectangle at 60 percent opacity and
            // z-index 0 covers the layer behind the points, and then one 12.5-pixel dot is added
            // per shower in ViewModel.Buien.
            this.BuienLaag.Children.Clear();
            System.Windows.Shapes.Rectangle Vlak = new System.Windows.Shapes.Rectangle() { HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, VerticalAlignment = System.Windows.VerticalAlignment.Stretch, Fill = System.Windows.Media.Brushes.White, Opacity = 0.6 };
            System.Windows.Controls.Panel.SetZIndex(Vlak, 0);
            this.BuienLaag.Children.Add(Vlak);

            foreach (Bui Bui in this.ViewModel.Buien)
            {
                // Dispatcher.Invoke called from the UI thread runs the delegate at once, so each
                // dot is added before the next iteration.
                this.Dispatcher.Invoke(new System.Action(() =>
                {
                    System.Windows.Shapes.Ellipse Punt = new System.Windows.Shapes.Ellipse() { Height = 12.5, Width = 12.5 };
                    // The fill comes from HistogramKleurConverter through a multi-binding of two
                    // values. The legend is bound by path on the DataContext, so a legend change
                    // recolours the dot. The shower's Neerslag is given as a fixed Source, so it
                    // is the value at drawing time.
                    System.Windows.Data.MultiBinding MultibindingHistogram = new System.Windows.Data.MultiBinding() { Converter = new HistogramKleurConverter(), Mode = System.Windows.Data.BindingMode.OneWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged };
                    MultibindingHistogram.Bindings.Add(new System.Windows.Data.Binding("RadarInstellingen.Legenda") { Mode = System.Windows.Data.BindingMode.TwoWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
                    MultibindingHistogram.Bindings.Add(new System.Windows.Data.Binding { Source = Bui.Neerslag });
                    Punt.SetBinding(System.Windows.Shapes.Ellipse.FillProperty, MultibindingHistogram);
                    double Latitude = 0;
                    double Longitude = 0;
                    // Coordinates are parsed with the invariant culture, so a dot decimal is
                    // expected. A value that fails to parse stays 0.
                    double.TryParse(Bui.Breedtegraad, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Latitude);
                    double.TryParse(Bui.Lengtegraad, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Longitude);
                    this.BuienLaag.AddChild(Punt, new Microsoft.Maps.MapControl.WPF.Location() { Latitude = Latitude, Longitude = Longitude });
                }));
            }
        }

        /// <summary>
        /// Starts the first of two chained workers. HistogramLaden loads the radar counts;
        /// HistogramLadenCompleet then filters the tables and starts RadarVakkenTekenen under a
        /// fresh progress dialog.
        /// </summary>
        private async void HistogrammenLaden()
        {
            this.VoortgangsDialoog = await ShowProgressMessage("HISTOGRAM LADEN", "Bezig met het laden van de radartellingen.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            System.ComponentModel.BackgroundWorker Achtergrondtaak = new System.ComponentModel.BackgroundWorker();
            Achtergrondtaak.WorkerReportsProgress = true;
            Achtergrondtaak.DoWork += this.HistogramLaden;
            Achtergrondtaak.RunWorkerCompleted += this.HistogramLadenCompleet;
            Achtergrondtaak.RunWorkerAsync();
        }

        private async void HistogramLadenCompleet(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // VoortgangsDialoog is closed before the next progress dialog overwrites it; otherwise
            // the first dialog could no longer be reached. HistogramTabellenFilteren runs here on
            // the UI thread, between the two workers.
            await this.VoortgangsDialoog.CloseAsync();
            //Calculeer elke tabel apart op aanwezigheid of 0-waarden.
            this.HistogramTabellenFilteren();
            //Teken alle radarvakken.
            this.VoortgangsDialoog = await ShowProgressMessage("RADARTELLINGEN TEKENEN", "Bezig met het tekenen van de radartellingen.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            System.ComponentModel.BackgroundWorker Achtergrondtaak = new System.ComponentModel.BackgroundWorker();
            Achtergrondtaak.WorkerReportsProgress = true;
            Achtergrondtaak.DoWork += this.RadarVakkenTekenen;
            Achtergrondtaak.RunWorkerCompleted += this.RadarVakkenTekenenCompleet;
            Achtergrondtaak.RunWorkerAsync();
        }

        /// <summary>
        /// Exports the series in RadarInstellingen.RegenmeterWaarden to Excel on a worker thread.
        /// RegenmeterExportCompleet closes the dialog and reports the result.
        /// </summary>
        private async void RegenmeterExporteren(object sender, System.Windows.RoutedEventArgs e)
        {
            this.VoortgangsDialoog = await ShowProgressMessage("REGENMETER EXPORTEREN", "Bezig met het exporteren naar Excel.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            System.ComponentModel.BackgroundWorker Achtergrondtaak = new System.ComponentModel.BackgroundWorker();
            Achtergrondtaak.WorkerReportsProgress = false;
            Achtergrondtaak.DoWork += this.RegenmeterExport;
            Achtergrondtaak.RunWorkerCompleted += this.RegenmeterExportCompleet;
            Achtergrondtaak.RunWorkerAsync();
        }

        /// <summary>
        /// The radar counterpart of RegenmeterExporteren: the selected cell's series for the
        /// current filter, as drawn by SelectieVakTekenen, in the same sheet layout.
        /// </summary>
        private async void RadarExporteren(object sender, System.Windows.RoutedEventArgs e)
        {
            // SelectieVak can return null. In that case only a message is shown and no worker
            // starts.
            RadarVak Vak = this.SelectieVak();
            if (Vak == null)
            {
                await this.ShowMessage("RADAR EXPORTEREN", "Er zijn geen radargegevens om te exporteren.");
                return;
            }
            this.VoortgangsDialoog = await ShowProgressMessage("RADAR EXPORTEREN", "Bezig met het exporteren naar Excel.");
            System.ComponentModel.BackgroundWorker Achtergrondtaak = new System.ComponentModel.BackgroundWorker();
            Achtergrondtaak.WorkerReportsProgress = false;
            Achtergrondtaak.DoWork += this.RadarExport;
            Achtergrondtaak.RunWorkerCompleted += this.RadarExportCompleet;
            // The series for the current ZoekFilter is taken from Reeksen on the UI thread and
            // passed as the worker argument. RadarExport therefore only casts it to List<double>
            // and does not read the cell itself.
            Achtergrondtaak.RunWorkerAsync(Reeksen(Vak)[this.ViewModel.RadarInstellingen.ZoekFilter]);
        }

        /// <summary>
        /// Writes the radar series to ProjectenDirectory/radar as "VakX_VakY
        /// yyyyMMdd-yyyyMMdd.xlsx", built from DatumBegin and DatumEind. It uses the same three
        /// header rows, with "Radar" as module name and type. Data rows start at 4, and column 1
        /// stays empty below the header.
        /// </summary>
        private void RadarExport(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.Collections.Generic.List<double> Reeks = (System.Collections.Generic.List<double>)e.Argument;
            string RadarMap = System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "radar");
            string Naam = this.ViewModel.RadarInstellingen.VakX + "_" + this.ViewModel.RadarInstellingen.VakY;
            if (!System.IO.Directory.Exists(RadarMap))
            {
                System.IO.Directory.CreateDirectory(RadarMap);
            }
            this.ExcelApplicatie = new Microsoft.Office.Interop.Excel.Application() { Visible = false, DisplayAlerts = false };
            this.Werkboek = this.ExcelApplicatie.Workbooks.Add(Type.Missing);
            this.Werkboek.Worksheets.Add(After: this.Werkboek.Sheets[this.Werkboek.Sheets.Count]).Name = Naam;
            this.Werkboek.Worksheets[1].Delete();
            this.Sheet = this.Werkboek.Worksheets[1];

            this.Sheet.Cells[1, 1] = "LocatieNaam";
            this.Sheet.Cells[1, 2] = "X-Long";
            this.Sheet.Cells[1, 3] = "Y-Lat";
            this.Sheet.Cells[1, 4] = "ModuleNaam";
            this.Sheet.Cells[1, 5] = "ModuleType";
            this.Sheet.Cells[2, 1] = Naam;
            this.Sheet.Cells[2, 2] = this.ViewModel.RadarInstellingen.Lengtegraad;
            this.Sheet.Cells[2, 3] = this.ViewModel.RadarInstellingen.Breedtegraad;
            this.Sheet.Cells[2, 4] = "Radar";
            this.Sheet.Cells[2, 5] = "Radar";
            this.Sheet.Cells[3, 1] = "Tijd relatief";
            this.Sheet.Cells[3, 2] = "Tijdzone : Europe/Amsterdam";
            this.Sheet.Cells[3, 3] = "Neerslag (mm/dt)";
            TimeZoneInfo Tzi = System.TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
            // ConvertTimeFromUtc reads each step's time as UTC and writes it in Western European
            // time, so 12:00 UTC in summer becomes 14:00. The value column is divided by 10000, so
            // 12000 is written as 1.2.
            for (int Stap = 0; Stap < Reeks.Count; Stap++)
            {
                // Step k starts 5k minutes after DatumBegin, as in the radar files.
                this.Sheet.Cells[4 + Stap, 2] = System.TimeZoneInfo.ConvertTimeFromUtc(this.ViewModel.RadarInstellingen.DatumBegin.AddMinutes(5 * Stap), Tzi).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                this.Sheet.Cells[4 + Stap, 3] = (Reeks[Stap] / 10000).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // With DisplayAlerts off, SaveAs writes without a prompt, and ExcelVrijgeven then
            // closes and releases Excel. If an exception occurs before this point, the objects
            // stay open for RadarExportCompleet to release.
            this.Werkboek.SaveAs(System.IO.Path.Combine(RadarMap, Naam + " " + this.ViewModel.RadarInstellingen.DatumBegin.ToString("yyyyMMdd") + "-" + this.ViewModel.RadarInstellingen.DatumEind.ToString("yyyyMMdd") + ".xlsx"));
            this.ExcelVrijgeven();
        }

        /// <summary>
        /// Runs on the UI thread after RadarExport. On an error it releases Excel and reports the
        /// failure; on success it shows a message and opens the radar folder.
        /// </summary>
        private async void RadarExportCompleet(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            await this.VoortgangsDialoog.CloseAsync();
            if (e.Error != null)
            {
                this.ExcelVrijgeven();
                await this.ShowMessage("RADAR EXPORTEREN", "Er is een fout opgetreden bij het exporteren.");
            }
            else
            {
                await this.ShowMessage("RADAR EXPORTEREN", "Radar data geëxporteerd naar Excel.");
                System.Diagnostics.Process.Start(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "radar"));
            }
        }

        /// <summary>
        /// Closes the workbook and Excel, each in its own try, as the completion handlers do after
        /// an error.
        /// </summary>
        private void ExcelVrijgeven()
        {
            // Sheet is dropped first. Each release then sits in its own try, so a failure or a
            // null workbook field does not stop Excel from being quit. Each field is set to null
            // only after its release succeeds.
            this.Sheet = null;
            try
            {
                this.Werkboek.Close();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.Werkboek);
                this.Werkboek = null;
            }
            catch (Exception)
            {
            }
            try
            {
                this.ExcelApplicatie.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.ExcelApplicatie);
                this.ExcelApplicatie = null;
            }
            catch (Exception)
            {
            }
            // The second collect-and-wait picks up the objects freed by finalizers in the first
            // round.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Declared with EventArgs, which a DoWorkEventHandler accepts because DoWorkEventArgs
        /// derives from EventArgs. Writes RegenmeterWaarden to ProjectenDirectory/regenmeter as
        /// "VakX_VakY yyyyMMdd-yyyyMMdd.xlsx" with the same three header rows as the shower import.
        /// </summary>
        private void RegenmeterExport(object sender, EventArgs e)
        {
            string RegenmeterMap = System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "regenmeter");
            string Bestand = System.IO.Path.Combine(RegenmeterMap, this.ViewModel.RadarInstellingen.VakX + "_" + this.ViewModel.RadarInstellingen.VakY + " " + this.ViewModel.RadarInstellingen.DatumBegin.ToString("yyyyMMdd") + "-" + this.ViewModel.RadarInstellingen.DatumEind.ToString("yyyyMMdd") + ".xlsx");
            if (!System.IO.Directory.Exists(RegenmeterMap))
            {
                System.IO.Directory.CreateDirectory(RegenmeterMap);
            }
            this.ExcelApplicatie = new Microsoft.Office.Interop.Excel.Application() { Visible = false, DisplayAlerts = false };
            this.Werkboek = this.ExcelApplicatie.Workbooks.Add(Type.Missing);
            this.Werkboek.Worksheets.Add(After: this.Werkboek.Sheets[this.Werkboek.Sheets.Count]).Name = this.ViewModel.RadarInstellingen.VakX + "_" + this.ViewModel.RadarInstellingen.VakY;
            this.Werkboek.Worksheets[1].Delete();
            this.Sheet = this.Werkboek.Worksheets[1];

            //Velden.
            this.Sheet.Cells[1, 1] = "LocatieNaam";
            this.Sheet.Cells[1, 2] = "X-Long";
            this.Sheet.Cells[1, 3] = "Y-Lat";
            this.Sheet.Cells[1, 4] = "ModuleNaam";
            this.Sheet.Cells[1, 5] = "ModuleType";
            this.Sheet.Cells[2, 1] = this.ViewModel.RadarInstellingen.Locatie;
            this.Sheet.Cells[2, 2] = this.ViewModel.RadarInstellingen.Lengtegraad;
            this.Sheet.Cells[2, 3] = this.ViewModel.RadarInstellingen.Breedtegraad;
            this.Sheet.Cells[2, 4] = this.ViewModel.RadarInstellingen.ModuleNaam;
            this.Sheet.Cells[2, 5] = this.ViewModel.RadarInstellingen.ModuleType;
            this.Sheet.Cells[3, 1] = "Tijd relatief";
            this.Sheet.Cells[3, 2] = "Tijdzone : Europe/Amsterdam";
            this.Sheet.Cells[3, 3] = "Neerslag (mm/dt)";
            TimeZoneInfo Tzi = System.TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
            foreach (RegenmeterWaarde Waarde in this.ViewModel.RadarInstellingen.RegenmeterWaarden)
            {
                // Each value's row is 4 plus the position IndexOf finds for it. Its time is
                // converted from UTC to Western European time, and its value is divided by 10000,
                // as in RadarExport.
                this.Sheet.Cells[4 + this.ViewModel.RadarInstellingen.RegenmeterWaarden.IndexOf(Waarde), 2] = System.TimeZoneInfo.ConvertTimeFromUtc(Waarde.Datum, Tzi).ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                this.Sheet.Cells[4 + this.ViewModel.RadarInstellingen.RegenmeterWaarden.IndexOf(Waarde), 3] = (Waarde.Neerslag / 10000).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            this.Sheet = null;

            // SaveAs writes to the path built above, and the folder for it was created first. A
            // failure reaches the completion handler, which reports it.
            this.Werkboek.SaveAs(Bestand);
            // Same guarded release and double collection as ExcelVrijgeven.
            try
            {
                this.Werkboek.Close();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.Werkboek);
                this.Werkboek = null;
            }
            catch (Exception)
            {
            }
            try
            {
                this.ExcelApplicatie.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.ExcelApplicatie);
                this.ExcelApplicatie = null;
            }
            catch (Exception)
            {
            }
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// A failure in RegenmeterExport can leave Excel open, so on error Excel is released here
        /// before the message is shown. On success the regenmeter folder is opened.
        /// </summary>
        private async void RegenmeterExportCompleet(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            await this.VoortgangsDialoog.CloseAsync();
            if (e.Error != null)
            {
                this.Sheet = null;
                try
                {
                    this.Werkboek.Close();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.Werkboek);
                    this.Werkboek = null;
                }
                catch (Exception)
                {
                }
                try
                {
                    this.ExcelApplicatie.Quit();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(this.ExcelApplicatie);
                    this.ExcelApplicatie = null;
                }
                catch (Exception)
                {
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
                await this.ShowMessage("REGENMETER EXPORTEREN", "Er is een fout opgetreden bij het exporteren.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
            }
            else
            {
                await this.ShowMessage("REGENMETER EXPORTEREN", "Regenmeter data geëxporteerd naar Excel.", MahApps.Metro.Controls.Dialogs.MessageDialogStyle.Affirmative);
                System.Diagnostics.Process.Start(System.IO.Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "regenmeter"));
            }
        }
    }
}
