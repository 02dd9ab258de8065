/*
 * Runs the main window's start-up and data loading: choosing the session status from the account
 * and connection state, reading a rainfall gauge series and spreading it over five-minute radar
 * slots, building municipalities from a list of radar cells, and reading, editing and writing
 * colour legends in four categories. The methods share the view model, the window's controls and
 * the log file at LogPad, to which most steps append one line. OpenValnemex reads legends and rain
 * data only once a projects directory is set, and NeerslagReeksInlezen needs the radar settings'
 * dates and at least one radar cell with rain values set before it runs. Legends are read into
 * per-category collections, edited in place through the current-legend properties, and written
 * back as one text file per legend.
 */
using System;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using Itenso.TimePeriod;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DotSpatial.Projections;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using System.Management;
using MessageBox = System.Windows.MessageBox;

namespace ValneMex
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Sets Open and the session start, clears the welcome text, then picks one status. An
        /// inactive or blocked account only gets a contact link; every other account gets
        /// STANDALONE, ONLINE or OFFLINE, and only then, with a projects directory set, are data
        /// read and the menu items and buttons enabled.
        /// </summary>
        private void OpenValnemex(bool Online)
        {
            Open = true;
            StartSessie = DateTime.Now;
            this.WelkomBericht.Inlines.Clear();
            // The inactive test comes first, so an account that is both inactive and blocked shows
            // INACTIEF. Neither branch reaches the directory check, so the views keep the enabled
            // state they had.
            if (Gebruiker != null && Gebruiker.Inactief.Equals(1))
            {
                this.ViewModel.Instellingen.WelkomStatus = "INACTIEF";
                Hyperlink hyperlink = new Hyperlink(new Run("info@helpdesk.example"));
                hyperlink.NavigateUri = new Uri("mailto:info@helpdesk.example");
                this.WelkomBericht.Inlines.Add(new Run("neem contact op met "));
                this.WelkomBericht.Inlines.Add(hyperlink);
            }
            else if (Gebruiker != null && Gebruiker.AccountNiveau.Equals(-1))
            {
                this.ViewModel.Instellingen.WelkomStatus = "GEBLOKKEERD";
                Hyperlink hyperlink = new Hyperlink(new Run("info@helpdesk.example"));
                hyperlink.NavigateUri = new Uri("mailto:info@helpdesk.example");
                this.WelkomBericht.Inlines.Add(new Run("neem contact op met "));
                this.WelkomBericht.Inlines.Add(hyperlink);
            }
            else
            {
                // Standalone is tested before Online, so a standalone start neither uploads
                // sessions nor writes a welcome message, whatever the connection.
                if (Standalone)
                {
                    this.ViewModel.Instellingen.WelkomStatus = "STANDALONE";
                }
                else if (Online)    
                {
                    // Sessions are uploaded only on an online start that is not standalone.
                    SessiesUploaden();
                    this.ViewModel.Instellingen.WelkomStatus = "ONLINE";
                    this.WelkomBericht.Inlines.Add(new Run(Properties.Settings.Default.GebruikerEmail));
                }
                else
                {
                    this.ViewModel.Instellingen.WelkomStatus = "OFFLINE";
                    // Offline use is shown as valid up to three days after the last
                    // synchronisation date, formatted as yyyyMMdd HH:mm.
                    this.WelkomBericht.Inlines.Add(new Run("geldig tot: " + Properties.Settings.Default.SynchronisatieDatum.AddDays(3).ToString("yyyyMMdd HH:mm")));
                }

                // Without a projects directory, flyout 0 is opened and the user is asked to choose
                // one; nothing is read and the views stay disabled. The dialog task is not
                // awaited, so the welcome elements are shown straight away.
                if (string.IsNullOrWhiteSpace(ViewModel.Instellingen.ProjectenDirectory))
                {
                    ToggleFlyout(0);
                    ShowMessage("PROJECTENDIRECTORY", "Selecteer een projectenmap.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
                else
                {
                    // Legends are read from the projects directory (Default false). Showers and
                    // radar events are each read before they are drawn.
                    LegendasInlezen(false);
                    BuienInlezen();
                    BuienTekenen();
                    RadarGebeurtenissenInlezen();
                    RadarGebeurtenissenTekenen();
                    Home.IsEnabled = true;
                    Radartellingen.IsEnabled = true;
                    Radarmetingen.IsEnabled = true;
                    Netatmo.IsEnabled = true;
                    Archief.IsEnabled = true;
                    Legenda.IsEnabled = true;
                    Info.IsEnabled = true;
                    TellingenKnop.IsEnabled = true;
                    TellingenKnop.Opacity = 1;
                    MetingenKnop.IsEnabled = true;
                    MetingenKnop.Opacity = 1;
                    NetatmoKnop.IsEnabled = true;
                    NetatmoKnop.Opacity = 1;
                    ArchiefKnop.IsEnabled = true;
                    ArchiefKnop.Opacity = 1;
                    LegendaKnop.IsEnabled = true;
                    LegendaKnop.Opacity = 1;

                    // Start-up arguments switch to the measurements view. A path containing
                    // ".valnemex" opens a project file. Any other argument is read as a
                    // ';'-separated list of values passed by a calling program.
                    if (!string.IsNullOrWhiteSpace((System.Windows.Application.Current as App).Arguments))
                    {
                        // Both kinds of start-up argument open the measurements view.
                        this.Menu.SelectedItem = Radarmetingen;
                        if ((System.Windows.Application.Current as App).Arguments.Contains(".valnemex"))
                        {
                            using (StreamWriter sw = File.AppendText(LogPad))
                            {
                                sw.WriteLine("valnemex gestart vanuit .valnemex-bestand");
                            }
                            // An open logbook window is closed and replaced, so only the one for
                            // the file being opened stays up.
                            if (Logboek != null)
                            {
                                Logboek.Close();
                                Logboek = null;
                            }
                            Logboek = new Logboek((System.Windows.Application.Current as App).Arguments)
                            {
                                DataContext = this.DataContext
                            };
                            Logboek.Show();
                            BestandOpenen((System.Windows.Application.Current as App).Arguments);
                        }
                        else
                        {
                            using (StreamWriter sw = File.AppendText(LogPad))
                            {
                                sw.WriteLine("valnemex gestart vanuit raintools (" + (System.Windows.Application.Current as App).Arguments + ")");
                            }
                            // The fields are read by position: 0 begin and 1 end as yyyyMMddHHmm,
                            // 2 latitude, 3 longitude, 4 raster, 5 path of a rainfall series, and
                            // an optional 6 municipality. Indexes 0 to 5 are read without a count
                            // check.
                            string[] Waarden = (System.Windows.Application.Current as App).Arguments.Split(';');
                            DateTime Begin = DateTime.Now;
                            DateTime Eind = DateTime.Now;
                            // When parsing fails, TryParseExact sets the out value to
                            // DateTime.MinValue, so the DateTime.Now set above does not survive a
                            // bad date.
                            DateTime.TryParseExact(Waarden[0], "yyyyMMddHHmm", null, System.Globalization.DateTimeStyles.None, out Begin);
                            DateTime.TryParseExact(Waarden[1], "yyyyMMddHHmm", null, System.Globalization.DateTimeStyles.None, out Eind);
                            // The municipality is taken only when a seventh field exists;
                            // otherwise the current one is kept.
                            if(Waarden.Count() > 6)
                            {
                                this.ViewModel.RadarInstellingen.Gemeente = Waarden[6];
                            }
                            this.ViewModel.RadarInstellingen.Locatie = "KNMI";
                            this.ViewModel.RadarInstellingen.ModuleNaam = "AWS";
                            this.ViewModel.RadarInstellingen.ModuleType = "elektrische regenmeter";
                            this.ViewModel.RadarInstellingen.DatumBegin = Begin;
                            this.ViewModel.RadarInstellingen.DatumEind = Eind;
                            this.ViewModel.RadarInstellingen.Breedtegraad = Waarden[2];
                            this.ViewModel.RadarInstellingen.Lengtegraad = Waarden[3];
                            this.ViewModel.RadarInstellingen.Raster = Waarden[4];
                            // Field 5 is only stored in NeerslagReeksPad; the series itself is not
                            // read in this method.
                            NeerslagReeksPad = Waarden[5];
                            this.RegenmeterExportKnop.IsEnabled = true;
                            this.RegenmeterOpslaanKnop.IsEnabled = true;
                        }
                        // ArgumentStart is set for both a project file and a value list.
                        ArgumentStart = true;
                    }
                    else
                    {
                        using (StreamWriter sw = File.AppendText(LogPad))
                        {
                            sw.WriteLine("valnemex standalone gestart");
                        }
                    }
                }
            }
            // The welcome status and message become visible on every path, including a blocked
            // account and a missing projects directory.
            this.WelkomStatus.Visibility = Visibility.Visible;
            this.WelkomBericht.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Reads a gauge series file from the start of the month holding DatumBegin, adds every
        /// value whose time falls in [DatumBegin, DatumEind) to RegenmeterWaardenBron, gives each
        /// value a time range up to the next one, then sums those values per five-minute radar slot
        /// into RegenmeterWaarden. Last, the coverage window is opened anew and the gauge is drawn.
        /// </summary>
        private void NeerslagReeksInlezen(string Pad)
        {
            // The series timeline starts at midnight on the first day of the month of DatumBegin,
            // so each value is dated by counting intervals from there.
            DateTime DatumReeksBegin = new DateTime(this.ViewModel.RadarInstellingen.DatumBegin.Year, this.ViewModel.RadarInstellingen.DatumBegin.Month, 1);

            int Delen = 0;
            // The index file has the same name with ".r" in the extension changed to ".i", e.g.
            // reeks.r15 gives reeks.i15.
            string IndexPad = Path.ChangeExtension(Pad, Path.GetExtension(Pad).Replace(".r", ".i"));
            if (File.Exists(IndexPad))
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver set, Load does not fetch DTDs or other external resources named
                // in the file.
                xml.XmlResolver = null;
                xml.Load(IndexPad);
                // The Datum node for the year and month of DatumBegin holds how many value tokens
                // to skip. Without an index file Delen stays 0 and reading starts at the first
                // token.
                int.TryParse(xml.SelectSingleNode("//Gegevens_neerslagreeks//Datapunten//Datum[@jaar='" + this.ViewModel.RadarInstellingen.DatumBegin.Year + "'][@maand='" + this.ViewModel.RadarInstellingen.DatumBegin.Month + "']").InnerText, out Delen);
            }

            string Invoer = string.Empty;
            string Headers = string.Empty;
            // The first line is a header split on '*'; all other text is one list of values split
            // on spaces.
            using (StreamReader sr = new StreamReader(Pad))
            {
                Invoer = sr.ReadLine();
                Headers = sr.ReadToEnd();
            }

            char[] Delimiter = new char[] { '*' };
            char[] Delimiter2 = new char[] { ' ' };
            string[] InvoerParts = Invoer.Split(Delimiter, StringSplitOptions.RemoveEmptyEntries);
            string[] HeaderParts = Headers.Split(Delimiter2, StringSplitOptions.RemoveEmptyEntries);
            int noDataValue = 0;
            try
            {
                // The third '*' field is the divisor used to scale values below; if the header has
                // fewer fields, the caught exception leaves it at 0.
                int.TryParse(InvoerParts[2], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out noDataValue);
            }
            catch (IndexOutOfRangeException) { }
            int Interval = 0;
            // The step in minutes comes from the extension: .r05, .r10, .r15 or .r60. Any other
            // extension leaves Interval at 0.
            if (System.IO.Path.GetExtension(Pad).Equals(".r15"))
            {
                Interval = 15;
            }
            else if (System.IO.Path.GetExtension(Pad).Equals(".r05"))
            {
                Interval = 5;
            }
            else if (System.IO.Path.GetExtension(Pad).Equals(".r10"))
            {
                Interval = 10;
            }
            else if (System.IO.Path.GetExtension(Pad).Equals(".r60"))
            {
                Interval = 60;
            }
            for (int i = Delen; i < HeaderParts.Length; i++)
            {
                double Waarde = 0;
                double.TryParse(HeaderParts[i], System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                // A negative value -n stands for n intervals with no rain. E.g. -4 in a .r15 file
                // adds up to four zero values and moves the date one hour; only the steps inside
                // the period are added.
                if (Waarde < 0)
                {
                    for (int s = 0; s < Math.Abs(Waarde); s++)
                    {
                        if (DatumReeksBegin >= this.ViewModel.RadarInstellingen.DatumBegin && DatumReeksBegin < this.ViewModel.RadarInstellingen.DatumEind)
                        {
                            this.ViewModel.RadarInstellingen.RegenmeterWaardenBron.Add(new RegenmeterWaarde { Datum = DatumReeksBegin, Neerslag = 0 });
                        }
                        DatumReeksBegin = DatumReeksBegin.AddMinutes(Interval);
                    }
                }
                else
                {
                    if (DatumReeksBegin >= this.ViewModel.RadarInstellingen.DatumBegin && DatumReeksBegin < this.ViewModel.RadarInstellingen.DatumEind)
                    {
                        // A non-negative value is divided by the header divisor and multiplied by
                        // 10000, e.g. 25 with divisor 1000 gives 250.
                        this.ViewModel.RadarInstellingen.RegenmeterWaardenBron.Add(new RegenmeterWaarde { Datum = DatumReeksBegin, Neerslag = (Waarde / noDataValue) * 10000 });
                    }
                    DatumReeksBegin = DatumReeksBegin.AddMinutes(Interval);
                }

                // Reading stops once the date reaches DatumEind, so tokens after the period are
                // never parsed.
                if (DatumReeksBegin >= this.ViewModel.RadarInstellingen.DatumEind)
                {
                    break;
                }
            }

            // Each value's range runs to the next value's date; the last value, with no successor,
            // gets five minutes.
            for (int i = 0; i < this.ViewModel.RadarInstellingen.RegenmeterWaardenBron.Count - 1; i++)
            {
                TimeRange Range = new TimeRange(this.ViewModel.RadarInstellingen.RegenmeterWaardenBron[i].Datum, this.ViewModel.RadarInstellingen.RegenmeterWaardenBron[i + 1].Datum, false);
                this.ViewModel.RadarInstellingen.RegenmeterWaardenBron[i].DatumRange = Range;
            }
            this.ViewModel.RadarInstellingen.RegenmeterWaardenBron.LastOrDefault().DatumRange = new TimeRange(this.ViewModel.RadarInstellingen.RegenmeterWaardenBron.LastOrDefault().Datum, this.ViewModel.RadarInstellingen.RegenmeterWaardenBron.LastOrDefault().Datum.AddMinutes(5), false);

            // The slot count is the number of rain values on the first radar cell that has them;
            // slot i covers DatumBegin plus 5i to 5(i+1) minutes.
            for (int i = 0; i < this.ViewModel.RadarInstellingen.RadarVakken.Where(Parameter => Parameter.Neerslagen != null).FirstOrDefault().Neerslagen.Count; i++)
            {
                TimeRange RadarRange = new TimeRange(this.ViewModel.RadarInstellingen.DatumBegin.AddMinutes((i * 5)), this.ViewModel.RadarInstellingen.DatumBegin.AddMinutes(((i + 1) * 5)), false);
                double Factor = 0;
                foreach (RegenmeterWaarde Waarde in this.ViewModel.RadarInstellingen.RegenmeterWaardenBron.Where(Parameter => Parameter.DatumRange.OverlapsWith(RadarRange)))
                {
                    // A gauge value counts in proportion to the part of its range inside the slot.
                    // E.g. a 15-minute value of 6 that fully covers a slot adds 6 × 300 / 900 = 2;
                    // a value half inside adds half its share.
                    Factor = Factor + (Waarde.Neerslag * Waarde.DatumRange.GetIntersection(RadarRange).Duration.TotalSeconds / Waarde.DatumRange.Duration.TotalSeconds);
                }

                // One entry per radar slot is appended, dated at the start of the slot, even when
                // no gauge value overlaps and the sum is 0.
                this.ViewModel.RadarInstellingen.RegenmeterWaarden.Add(new RegenmeterWaarde { Datum = this.ViewModel.RadarInstellingen.DatumBegin.AddMinutes((i * 5)), Neerslag = Factor });
            }

            using (StreamWriter sw = File.AppendText(LogPad))
            {
                sw.WriteLine("neerslagreeks ingelezen: " + Pad);
            }

            // An open coverage window is closed and a new one is made with the same data context,
            // so it shows the values just read.
            if (BedekkingFactorWindow != null)
            {
                BedekkingFactorWindow.Close();
                BedekkingFactorWindow = null;
            }
            BedekkingFactorWindow = new BedekkingFactor
            {
                Owner = this,
                DataContext = this.DataContext,
                Topmost = false
            };
            BedekkingFactorWindow.Show();
            RegenmeterTekenen();
        }

        /// <summary>
        /// Reads radarvakken.txt from the program directory, one radar cell per line with ';'
        /// fields: 0 X, 1 Y, 2 built-up flag, 3 code, 4 municipality name, 5 core, 6 B and 7 L.
        /// Cells are grouped into municipalities, a new one being made when its name is first seen;
        /// at the end the list is sorted by name.
        /// </summary>
        private void GemeentenLaden()
        {
            using (StreamReader sr = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "radarvakken.txt")))
            {
                ProjectionInfo pStereographic = new ProjectionInfo();
                // The target system is geographic WGS 1984; the first ProjectionInfo made is
                // replaced at once.
                pStereographic = KnownCoordinateSystems.Geographic.World.WGS1984;
                // The source is the polar stereographic system given by the Proj4 string.
                ProjectionInfo pPolarSter = ProjectionInfo.FromProj4String("+proj=stere +lat_0=90 +lon_0=0.0 +lat_ts=60.0 +a=6378.137 +b=6356.752 +x_0=0 +y_0=0");

                while (!sr.EndOfStream)
                {
                    string Lijn = sr.ReadLine();
                    string[] Waarden = Lijn.Split(';');
                    // Municipalities are matched on name only, so all lines with the same field 4
                    // build up one Gemeente.
                    Gemeente Gemeente = this.ViewModel.Gemeenten.Where(Parameter => Parameter.Omschrijving.Equals(Waarden[4])).FirstOrDefault();
                    double X = 0;
                    // Commas are made dots before parsing with the invariant culture, so both
                    // decimal signs work; a field that does not parse stays 0.
                    double.TryParse(Waarden[0].Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out X);
                    double Y = 0;
                    double.TryParse(Waarden[1].Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out Y);
                    double B = 0;
                    double.TryParse(Waarden[6].Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out B);
                    double L = 0;
                    double.TryParse(Waarden[7].Replace(',', '.'), System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out L);

                    bool Bebouwd = false;
                    string BebouwdString = "onbebouwd";
                    // Only the exact text "1" marks a built-up cell; any other value counts as
                    // unbuilt.
                    if (Waarden[2].Equals("1"))
                    {
                        Bebouwd = true;
                        BebouwdString = "bebouwd";
                    }

                    // Corner points are derived from X negated and shifted, and Y shifted, with
                    // offsets of ±0.5 around that point. Each array holds the Y-derived value
                    // first and the X-derived value second.
                    double nwX = (X * -1) - 3650.5;
                    double nwY = (Y) + 0.5;
                    double swX = nwX - 0.5;
                    double swY = nwY - 0.5;

                    double seX = nwX - 0.5;
                    double seY = nwY + 0.5;
                    double neX = nwX + 0.5;
                    double neY = nwY + 0.5;
                    double neX2 = nwX + 0.5;
                    double neY2 = nwY - 0.5;

                    double[] NW = new double[] { swY, swX };
                    double[] SW = new double[] { seY, seX };
                    double[] SE = new double[] { neY, neX };
                    double[] NE = new double[] { neY2, neX2 };

                    // ReprojectPoints converts one point per call and writes the result back into
                    // the same array, so the arrays stored on the cell hold the converted values;
                    // the new one-element array is its z value.
                    Reproject.ReprojectPoints(NW, new double[1], pPolarSter, pStereographic, 0, 1);
                    Reproject.ReprojectPoints(SW, new double[1], pPolarSter, pStereographic, 0, 1);
                    Reproject.ReprojectPoints(SE, new double[1], pPolarSter, pStereographic, 0, 1);
                    Reproject.ReprojectPoints(NE, new double[1], pPolarSter, pStereographic, 0, 1);

                    if (Gemeente != null)
                    {
                        // For a known municipality, L is added to Breedtegraad and B to
                        // Lengtegraad, so these hold sums over its cells, with the cell counts in
                        // Bebouwd and Onbebouwd.
                        Gemeente.Breedtegraad = Gemeente.Breedtegraad + L;
                        Gemeente.Lengtegraad = Gemeente.Lengtegraad + B;
                        if (Bebouwd)
                        {
                            Gemeente.Bebouwd++;
                        }
                        else
                        {
                            Gemeente.Onbebouwd++;
                        }
                    }
                    else
                    {
                        // A new municipality starts with this cell's L and B and with its code
                        // minus any "GM".
                        Gemeente = new Gemeente { Omschrijving = Waarden[4], CBS = Waarden[3].Replace("GM", ""), Breedtegraad = (L), Lengtegraad = (B), RadarVakken = new ObservableCollection<RadarVak>() };
                        if (Bebouwd)
                        {
                            Gemeente.Bebouwd++;
                        }
                        else
                        {
                            Gemeente.Onbebouwd++;
                        }
                        this.ViewModel.Gemeenten.Add(Gemeente);
                    }

                    // XY joins the invariant texts of X and Y with no separator, e.g. X 12.5 and Y
                    // 3 give "12.53".
                    RadarVak RadarVak = new RadarVak { Lengtegraad = B, Breedtegraad = L, NW = NW, SW = SW, SE = SE, NE = NE, Bebouwd = Bebouwd, BebouwdString = BebouwdString, X = X, Y = Y, XY = X.ToString(CultureInfo.InvariantCulture) + Y.ToString(CultureInfo.InvariantCulture), Gemeente = Gemeente.Omschrijving, CBS = Gemeente.CBS, Kern = Waarden[5] };
                    Gemeente.RadarVakken.Add(RadarVak);
                }

                // The list is replaced by a sorted new collection, and the table's ItemsSource
                // binding is then pushed again so the table shows the new collection.
                this.ViewModel.Gemeenten = new ObservableCollection<Gemeente>(this.ViewModel.Gemeenten.OrderBy(Parameter => Parameter.Omschrijving));
                GemeentenTabel.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
            }
        }

        /// <summary>
        /// Reads legends from the projects directory, or with Default set from the program
        /// directory, creating the four category folders when missing. Every file in a folder
        /// becomes one legend named after the file, and every line of it one colour as
        /// "threshold;colour"; each line must hold a ';' and a colour text that ColorConverter
        /// accepts. Legends are added to the collections as they are read.
        /// </summary>
        private void LegendasInlezen(bool Default)
        {
            string Invoer = string.Empty;
            string DefaultLegendaDirectory = Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "legendas");
            if (Default)
            {
                DefaultLegendaDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "legendas");
            }
            // The folders are created first, so GetFiles below finds an empty folder for a new
            // projects directory.
            if (!Directory.Exists(DefaultLegendaDirectory))
            {
                Directory.CreateDirectory(DefaultLegendaDirectory);
            }
            if (!Directory.Exists(Path.Combine(DefaultLegendaDirectory, "overzicht")))
            {
                Directory.CreateDirectory(Path.Combine(DefaultLegendaDirectory, "overzicht"));
            }
            if (!Directory.Exists(Path.Combine(DefaultLegendaDirectory, "tijdverloop")))
            {
                Directory.CreateDirectory(Path.Combine(DefaultLegendaDirectory, "tijdverloop"));
            }
            if (!Directory.Exists(Path.Combine(DefaultLegendaDirectory, "cumulatief")))
            {
                Directory.CreateDirectory(Path.Combine(DefaultLegendaDirectory, "cumulatief"));
            }
            if (!Directory.Exists(Path.Combine(DefaultLegendaDirectory, "bedekking")))
            {
                Directory.CreateDirectory(Path.Combine(DefaultLegendaDirectory, "bedekking"));
            }

            foreach (string Bestand in Directory.GetFiles(Path.Combine(DefaultLegendaDirectory, "overzicht")))
            {
                if (File.Exists(Bestand))
                {
                    // Default marks a legend read from the program directory; LegendaVerwijderen
                    // refuses to delete those.
                    Legenda Legenda = new Legenda { Naam = Path.GetFileNameWithoutExtension(Bestand), Default = Default };
                    using (StreamReader sr = new StreamReader(Bestand))
                    {
                        while ((Invoer = sr.ReadLine()) != null)
                        {
                            RadarKleur Waarde = new RadarKleur();
                            Waarde.Grenswaarde = Invoer.Split(';')[0];
                            Waarde.Kleur = (Color)ColorConverter.ConvertFromString(Invoer.Split(';')[1]);
                            Legenda.Kleuren.Add(Waarde);
                        }
                    }
                    this.ViewModel.OverzichtLegendas.Add(Legenda);
                }
            }
            foreach (string Bestand in Directory.GetFiles(Path.Combine(DefaultLegendaDirectory, "tijdverloop")))
            {
                if (File.Exists(Bestand))
                {
                    Legenda Legenda = new Legenda { Naam = Path.GetFileNameWithoutExtension(Bestand), Default = Default };

                    using (StreamReader sr = new StreamReader(Bestand))
                    {
                        while ((Invoer = sr.ReadLine()) != null)
                        {
                            RadarKleur Waarde = new RadarKleur();
                            Waarde.Grenswaarde = Invoer.Split(';')[0];
                            Waarde.Kleur = (Color)ColorConverter.ConvertFromString(Invoer.Split(';')[1]);
                            Legenda.Kleuren.Add(Waarde);
                        }
                    }
                    this.ViewModel.TijdverloopLegendas.Add(Legenda);
                }
            }
            foreach (string Bestand in Directory.GetFiles(Path.Combine(DefaultLegendaDirectory, "cumulatief")))
            {
                if (File.Exists(Bestand))
                {
                    Legenda Legenda = new Legenda { Naam = Path.GetFileNameWithoutExtension(Bestand), Default = Default };

                    using (StreamReader sr = new StreamReader(Bestand))
                    {
                        while ((Invoer = sr.ReadLine()) != null)
                        {
                            RadarKleur Waarde = new RadarKleur();
                            Waarde.Grenswaarde = Invoer.Split(';')[0];
                            Waarde.Kleur = (Color)ColorConverter.ConvertFromString(Invoer.Split(';')[1]);
                            Legenda.Kleuren.Add(Waarde);
                        }
                    }
                    this.ViewModel.CumulatiefLegendas.Add(Legenda);
                }
            }
            foreach (string Bestand in Directory.GetFiles(Path.Combine(DefaultLegendaDirectory, "bedekking")))
            {
                if (File.Exists(Bestand))
                {
                    Legenda Legenda = new Legenda { Naam = Path.GetFileNameWithoutExtension(Bestand), Default = Default };

                    using (StreamReader sr = new StreamReader(Bestand))
                    {
                        while ((Invoer = sr.ReadLine()) != null)
                        {
                            RadarKleur Waarde = new RadarKleur();
                            Waarde.Grenswaarde = Invoer.Split(';')[0];
                            Waarde.Kleur = (Color)ColorConverter.ConvertFromString(Invoer.Split(';')[1]);
                            Legenda.Kleuren.Add(Waarde);
                        }
                    }
                    this.ViewModel.BedekkingLegendas.Add(Legenda);
                }
            }

            using (StreamWriter sw = File.AppendText(LogPad))
            {
                sw.WriteLine("legendas ingelezen");
            }
        }

        /// <summary>
        /// The category of a legend button on the Legenda page: overzicht, tijdverloop or cumulatief.
        /// </summary>
        private string LegendaCategorie(object sender)
        {
            // Buttons are compared by reference. Any sender not among the overview or time-course
            // buttons is taken as cumulative, so this never returns bedekking.
            if (sender == OverzichtLegendaNieuw || sender == OverzichtLegendaWijzigen || sender == OverzichtLegendaVerwijderen)
            {
                return "overzicht";
            }
            if (sender == TijdverloopLegendaNieuw || sender == TijdverloopLegendaWijzigen || sender == TijdverloopLegendaVerwijderen)
            {
                return "tijdverloop";
            }
            return "cumulatief";
        }

        private ObservableCollection<Legenda> Legendas(string Categorie)
        {
            // Any category text other than overzicht or tijdverloop selects the cumulative
            // collection.
            return Categorie == "overzicht" ? this.ViewModel.OverzichtLegendas : Categorie == "tijdverloop" ? this.ViewModel.TijdverloopLegendas : this.ViewModel.CumulatiefLegendas;
        }

        private Legenda HuidigeLegenda(string Categorie)
        {
            // Same mapping as Legendas, but to the legend currently in use for the category.
            return Categorie == "overzicht" ? this.ViewModel.RadarInstellingen.OverzichtLegenda : Categorie == "tijdverloop" ? this.ViewModel.RadarInstellingen.TijdverloopLegenda : this.ViewModel.RadarInstellingen.CumulatiefLegenda;
        }

        /// <summary>
        /// Makes a legend the current one of its category. The legend in use on the radar follows
        /// through the handler set in the constructor.
        /// </summary>
        private void HuidigeLegendaZetten(string Categorie, Legenda Legenda)
        {
            if (Categorie == "overzicht")
            {
                this.ViewModel.RadarInstellingen.OverzichtLegenda = Legenda;
            }
            else if (Categorie == "tijdverloop")
            {
                this.ViewModel.RadarInstellingen.TijdverloopLegenda = Legenda;
            }
            else
            {
                this.ViewModel.RadarInstellingen.CumulatiefLegenda = Legenda;
            }
        }

        /// <summary>
        /// Writes a legend to the projects directory in the format LegendasInlezen reads.
        /// </summary>
        private void LegendaSchrijven(string Categorie, Legenda Legenda)
        {
            // The file always goes to the projects directory, also for a legend read from the
            // program directory; LegendasInlezen(false) then reads that copy as a project legend.
            string Map = Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "legendas", Categorie);
            Directory.CreateDirectory(Map);
            // One line per colour, threshold then the colour's ToString (#AARRGGBB), which
            // ColorConverter reads back. A file with the same name is overwritten.
            File.WriteAllLines(Path.Combine(Map, Legenda.Naam + ".txt"), Legenda.Kleuren.Select(Parameter => Parameter.Grenswaarde + ";" + Parameter.Kleur.ToString()));
            using (StreamWriter sw = File.AppendText(LogPad))
            {
                sw.WriteLine("legenda opgeslagen: " + Categorie + "/" + Legenda.Naam);
            }
        }

        private void OverzichtLegendaSelecteren(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is not a Legenda, so the current legend is kept.
            if ((sender as System.Windows.Controls.Primitives.Selector).SelectedItem is Legenda Legenda)
            {
                this.ViewModel.RadarInstellingen.OverzichtLegenda = Legenda;
            }
        }

        /// <summary>
        /// A threshold or colour of the overview legend was edited: the map recolours, and the
        /// legend is written when the Legenda page is left. Only a change in the editor that has
        /// the focus is an edit; the values the bindings give the editors, at the start or when
        /// another legend is chosen, are not.
        /// </summary>
        private void OverzichtLegendaAanpassen(object sender, RoutedEventArgs e)
        {
            // The OR keeps a legend marked once it is edited, so a later change that arrives
            // without focus cannot clear the mark before LegendasWijzigen writes.
            OverzichtLegendaGewijzigd = OverzichtLegendaGewijzigd || (sender as UIElement).IsKeyboardFocusWithin;
            this.ViewModel.RadarInstellingen.Update("OverzichtLegenda");
        }

        /// <summary>
        /// Writes the current legend of each category whose flag is set, then clears all three
        /// flags so the next edits are tracked from here.
        /// </summary>
        private void LegendasWijzigen(object sender, RoutedEventArgs e)
        {
            if (OverzichtLegendaGewijzigd)
            {
                LegendaSchrijven("overzicht", this.ViewModel.RadarInstellingen.OverzichtLegenda);
            }
            if (TijdverloopLegendaGewijzigd)
            {
                LegendaSchrijven("tijdverloop", this.ViewModel.RadarInstellingen.TijdverloopLegenda);
            }
            if (CumulatiefLegendaGewijzigd)
            {
                LegendaSchrijven("cumulatief", this.ViewModel.RadarInstellingen.CumulatiefLegenda);
            }
            OverzichtLegendaGewijzigd = false;
            TijdverloopLegendaGewijzigd = false;
            CumulatiefLegendaGewijzigd = false;
        }

        /// <summary>
        /// Adds a copy of the current legend of the button's category under a name that is asked for.
        /// </summary>
        private async void LegendaToevoegen(object sender, RoutedEventArgs e)
        {
            string Categorie = LegendaCategorie(sender);
            // A cancelled dialog or a blank name adds nothing.
            string Naam = await DialogManager.ShowInputAsync(this, "LEGENDA TOEVOEGEN", "Geef een naam op voor de nieuwe legenda.");
            if (!string.IsNullOrWhiteSpace(Naam))
            {
                Legenda Legenda = new Legenda { Naam = Naam, Default = false };
                // Every colour is copied into a new RadarKleur, so editing the new legend leaves
                // the one it was copied from unchanged.
                foreach (RadarKleur Kleur in HuidigeLegenda(Categorie).Kleuren)
                {
                    Legenda.Kleuren.Add(new RadarKleur { Grenswaarde = Kleur.Grenswaarde, Kleur = Kleur.Kleur });
                }
                // The new legend is written first, then added to its collection and made current.
                LegendaSchrijven(Categorie, Legenda);
                Legendas(Categorie).Add(Legenda);
                HuidigeLegendaZetten(Categorie, Legenda);
            }
        }

        private void LegendaWijzigen(object sender, RoutedEventArgs e)
        {
            string Categorie = LegendaCategorie(sender);
            // The current legend is written whether it was edited or not.
            LegendaSchrijven(Categorie, HuidigeLegenda(Categorie));
        }

        /// <summary>
        /// Deletes the current legend of the button's category; a legend shipped with the program stays.
        /// </summary>
        private async void LegendaVerwijderen(object sender, RoutedEventArgs e)
        {
            string Categorie = LegendaCategorie(sender);
            Legenda Legenda = HuidigeLegenda(Categorie);
            // A legend read from the program directory is refused with a message and nothing is
            // removed.
            if (Legenda.Default)
            {
                await ShowMessage("LEGENDA VERWIJDEREN", "Een standaardlegenda kan niet worden verwijderd.");
                return;
            }
            // The legend file is removed from the projects directory; File.Delete does not fail
            // when the file is absent. The legend then leaves its collection and the first
            // remaining one becomes current.
            File.Delete(Path.Combine(this.ViewModel.Instellingen.ProjectenDirectory, "legendas", Categorie, Legenda.Naam + ".txt"));
            Legendas(Categorie).Remove(Legenda);
            HuidigeLegendaZetten(Categorie, Legendas(Categorie)[0]);
        }
    }
}
