/*
 * Starts the main window and decides whether the user may work online, offline or only on the
 * terms page. The constructor sets the view model as data context, creates a per-session log file,
 * picks the default legends, builds a machine ID from hardware serials and restores stored
 * credentials. WindowLoaded then builds the map overlay layers and the histogram column bindings.
 * After that it either probes connectivity and opens directly, or hands control to the account
 * check. The account check talks to a web API, can mail a locally generated verification code, and
 * shares the Gebruiker, Online and ToegangGeweigerdAantal fields across its nested dialog
 * continuations.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ValneMex.Properties;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Xml.Linq;
using Color = System.Windows.Media.Color;
using Image = System.Windows.Controls.Image;
using Location = Microsoft.Maps.MapControl.WPF.Location;

namespace ValneMex
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Starts true and is set false by any failed connectivity probe or any exception during
        /// the account check; it decides which path ControleerGebruiker takes at its end.
        /// </summary>
        public bool Online = true;
        public ViewModel ViewModel = new ViewModel();
        private string NeerslagReeksPad = string.Empty;
        /// <summary>
        /// Holds the account returned by the last successful API call; later calls overwrite it,
        /// and the verification steps reuse its IV and other fields.
        /// </summary>
        private Gebruiker Gebruiker;
        private DateTime StartSessie;
        /// <summary>
        /// Counts refused access attempts and wrong verification codes within this session; new
        /// prompts stop once it reaches 3.
        /// </summary>
        private int ToegangGeweigerdAantal;
        private readonly DateTime VersieDatum = new DateTime(2019, 2, 1);
        private string LogPad = string.Empty;
        private bool Standalone;
        private bool Open;
        private ProgressDialogController VoortgangsDialoog;
        private readonly System.Timers.Timer Stopwatch = new System.Timers.Timer();
        private bool RadarOverride;
        private bool RadarActief;
        private bool ArgumentStart;
        private bool Offline;
        private int AsIndex = 1;
        private bool OverzichtLegendaGewijzigd;
        private bool TijdverloopLegendaGewijzigd;
        private bool CumulatiefLegendaGewijzigd;
        private string NetatmoError = string.Empty;
        private Microsoft.Office.Interop.Excel.Application ExcelApplicatie;
        private Microsoft.Office.Interop.Excel.Workbook Werkboek;
        private Microsoft.Office.Interop.Excel.Worksheet Sheet;
        private Logboek Logboek;
        private BedekkingFactor BedekkingFactorWindow;

        public MainWindow()
        {
            // Setting the data context before InitializeComponent lets the XAML bindings resolve
            // against this view model as soon as they are created.
            DataContext = ViewModel;

            // The projects directory has to be known before the log folder path below can be built
            // from it.
            ViewModel.Instellingen.ProjectenDirectory = Settings.Default.ProjectenDirectory;
            string LogboekPad = System.IO.Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "logs");
            if (!Directory.Exists(LogboekPad))
            {
                Directory.CreateDirectory(LogboekPad);
            }
            // The stamp format yyyyMMddHHmmss gives a 14-digit name, so each start gets its own
            // log file, unique to the second.
            LogPad = System.IO.Path.Combine(LogboekPad, $"{DateTime.Now:yyyyMMddHHmmss}.txt");
            // Creates an empty file and releases the handle at once; a file with the same name
            // would be truncated.
            File.Create(LogPad).Dispose();

            // The legend lists must be filled and non-empty before the next lines read index 0; an
            // empty list makes the indexer throw.
            LegendasInlezen(true);
            ViewModel.RadarInstellingen.OverzichtLegenda = ViewModel.OverzichtLegendas[0];
            ViewModel.RadarInstellingen.TijdverloopLegenda = ViewModel.TijdverloopLegendas[0];
            ViewModel.RadarInstellingen.CumulatiefLegenda = ViewModel.CumulatiefLegendas[0];
            // The map legend starts as the time-course legend, which matches the rule applied in
            // the handler below for a search filter of 2 or lower.
            ViewModel.RadarInstellingen.Legenda = ViewModel.RadarInstellingen.TijdverloopLegenda;
            ViewModel.RadarInstellingen.BedekkingLegenda = ViewModel.BedekkingLegendas[0];
            // A time-course or cumulative legend chosen on the Legenda page is used on the maps by
            // the rule of FilterAanpassen.
            ViewModel.RadarInstellingen.PropertyChanged += (Sender, Parameter) =>
            {
                // Only these two property names matter; for example, ZoekFilter 3 selects the
                // cumulative legend and ZoekFilter 2 the time-course legend.
                if (Parameter.PropertyName == "TijdverloopLegenda" || Parameter.PropertyName == "CumulatiefLegenda")
                {
                    ViewModel.RadarInstellingen.Legenda = ViewModel.RadarInstellingen.ZoekFilter > 2 ? ViewModel.RadarInstellingen.CumulatiefLegenda : ViewModel.RadarInstellingen.TijdverloopLegenda;
                }
            };
            string ProcessorID = string.Empty;
            try
            {
                // Only the first processor returned is used. A failed query or a null property,
                // whose ToString throws, leaves ProcessorID empty and shows a message.
                ManagementObjectSearcher MOSProcessor = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_processor");
                foreach (ManagementObject MOProcessor in MOSProcessor.Get())
                {
                    ProcessorID = MOProcessor["ProcessorId"].ToString();
                    break;
                }
            }
            catch (Exception Exception)
            {
                ShowMessage("PROCESSOR ID", Exception.Message);
            }
            string BordId = string.Empty;
            try
            {
                // Same pattern for the first baseboard serial number; on failure BordId stays
                // empty.
                ManagementObjectSearcher MOSMoederbord = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
                foreach (ManagementObject MOMoederbord in MOSMoederbord.Get())
                {
                    BordId = MOMoederbord["SerialNumber"].ToString();
                    break;
                }
            }
            catch (Exception Exception)
            {
                ShowMessage("MOEDERBORD ID", Exception.Message);
            }
            // The machine ID is the board serial followed by the processor ID. It is saved at once
            // because NieuweGebruiker shows it and the API calls send it as PID.
            Settings.Default.GebruikerPID = BordId + ProcessorID;
            Settings.Default.Save();
            ViewModel.Instellingen.NetatmoEmail = Settings.Default.NetatmoEmail;
            ViewModel.Instellingen.NetatmoWachtwoord = Settings.Default.NetatmoWachtwoord;
            ViewModel.Instellingen.NetatmoID = Settings.Default.NetatmoID;
            ViewModel.Instellingen.NetatmoSecret = Settings.Default.NetatmoSecret;
            // The stored credentials count as usable only when all four are non-blank; otherwise
            // NetatmoOpen keeps its default.
            if (!string.IsNullOrWhiteSpace(ViewModel.Instellingen.NetatmoEmail) && !string.IsNullOrWhiteSpace(ViewModel.Instellingen.NetatmoWachtwoord) && !string.IsNullOrWhiteSpace(ViewModel.Instellingen.NetatmoID) && !string.IsNullOrWhiteSpace(ViewModel.Instellingen.NetatmoSecret))
            {
                ViewModel.Instellingen.NetatmoOpen = true;
            }

            InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Municipalities are loaded first, before the overlay layers and table columns that
            // are built below.
            GemeentenLaden();

            // The layer is cleared and each histogram's overview collection is replaced, so a
            // repeated load starts from empty data instead of adding to old data.
            NetatmoLaag.Children.Clear();
            foreach (Histogram HistogramItem in ViewModel.RadarInstellingen.Histogrammen)
            {
                HistogramItem.HistogramOverzicht = new ObservableCollection<HistogramGebeurtenis>();
            }
            var NeerslagVoorkeur = new Rectangle
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#717171"),
                Opacity = 0.4
            };
            // Z-index 0 keeps this translucent grey backdrop behind anything added to the layer
            // later with a higher index.
            Panel.SetZIndex(NeerslagVoorkeur, 0);
            NetatmoLaag.Children.Add(NeerslagVoorkeur);

            RadarLaag.Children.Clear();
            var NederlandVoorkeur = new Rectangle
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Fill = Brushes.White,
                Opacity = 0.4
            };
            // Same for the white translucent backdrop of the radar layer.
            Panel.SetZIndex(NederlandVoorkeur, 0);
            RadarLaag.Children.Add(NederlandVoorkeur);

            // Three groups (j) of histogram columns are bound. The detail table has 9 columns per
            // group starting at column 3, so group j, item l is column 3 + l + j * 9; for example
            // j = 1, l = 2 gives column 14, and the last is 29. The overview table uses 7 per
            // group, giving columns 3 to 23.
            for (int j = 0; j < 3; j++)
            {
                for (int l = 0; l < 9; l++)
                {
                    MultiBinding VoorkeurVisibilityBinding = new MultiBinding
                    {
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new BebouwdConverter()
                    };
                    // The group index and, below, the column position are passed as constant
                    // binding sources, so the converter can tell which column it is deciding on.
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = j
                    });
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = ViewModel.RadarInstellingen,
                        Path = new PropertyPath("Bebouwd")
                    });
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = ViewModel.RadarInstellingen,
                        Path = new PropertyPath("Onbebouwd")
                    });
                    // Only the detail table also depends on the histogram selection; the overview
                    // columns react to the built-up and not-built-up flags alone.
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = ViewModel.RadarInstellingen,
                        Path = new PropertyPath("HistogramSelectie")
                    });
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = l
                    });
                    BindingOperations.SetBinding(HistogramGemeentenTabel.Columns[3 + l + j * 9], DataGridColumn.VisibilityProperty, VoorkeurVisibilityBinding);
                }
                for (int l = 0; l < 7; l++)
                {
                    MultiBinding VoorkeurVisibilityBinding = new MultiBinding
                    {
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Converter = new BebouwdConverter()
                    };
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = j
                    });
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = ViewModel.RadarInstellingen,
                        Path = new PropertyPath("Bebouwd")
                    });
                    VoorkeurVisibilityBinding.Bindings.Add(new Binding
                    {
                        Source = ViewModel.RadarInstellingen,
                        Path = new PropertyPath("Onbebouwd")
                    });
                    BindingOperations.SetBinding(HistogramGemeentenOverzichtTabel.Columns[3 + l + j * 7], DataGridColumn.VisibilityProperty, VoorkeurVisibilityBinding);
                }
            }
            // Outside standalone mode, a saved email skips the email prompt and goes straight to
            // the server check.
            if (!Standalone)
            {
                if (string.IsNullOrWhiteSpace(Settings.Default.GebruikerEmail))
                {
                    NieuweGebruiker();
                }
                else
                {
                    ControleerGebruiker();
                }
            }
            else
            {
                try
                {
                    // In standalone mode each site is fetched with no proxy. Any failure marks the
                    // session offline and shows the error with its inner exception, and the next
                    // probe still runs.
                    using (var client = new WebClient())
                    {
                        client.Proxy = null;
                        using (client.OpenRead("http://www.google.com"))
                        {
                        }
                    }
                }
                catch (Exception exception)
                {
                    Online = false;
                    _ = ShowMessage("FOUT", $"{exception.Message}\n\n{exception.InnerException}");
                }
                try
                {
                    using (var client = new WebClient())
                    {
                        client.Proxy = null;
                        using (client.OpenRead("http://www.twitter.com"))
                        {
                        }
                    }
                }
                catch (Exception exception)
                {
                    Online = false;
                    _ = ShowMessage("FOUT", $"{exception.Message}\n\n{exception.InnerException}");
                }
                // Opens in online or offline mode according to the two probes, without any account
                // check.
                OpenValnemex(Online);
            }
        }

        private void NieuweGebruiker()
        {
            // The prompt shows the machine ID so the user can quote it. The continuation runs off
            // the UI thread, hence Dispatcher.Invoke before touching settings and restarting the
            // check.
            _ = DialogManager.ShowInputAsync(this, "NIEUWE GEBRUIKER", $"Geef uw email adres op. ({Settings.Default.GebruikerPID})").ContinueWith(delegate (Task<string> Parameter)
            {
                // A blank or cancelled entry does nothing, so the window stays without an account
                // until it is loaded again.
                if (!string.IsNullOrWhiteSpace(Parameter.Result))
                {
                    Dispatcher.Invoke(delegate
                    {
                        // The email is stored in lower case so the same address always yields the
                        // same saved value and request.
                        Settings.Default.GebruikerEmail = Parameter.Result.ToLower();
                        Settings.Default.Save();
                        ControleerGebruiker();
                    });
                }
            });
        }

        private async void ControleerGebruiker()
        {
            try
            {
                // A plain fetch of a public site decides online or offline; any exception counts
                // as offline.
                using (var client = new WebClient())
                {
                    using (client.OpenRead("http://www.google.com"))
                    {
                        Online = true;
                    }
                }
            }
            catch
            {
                Online = false;
            }
            if (Online)
            {
                // The progress dialog stays open during the version and account requests and is
                // closed only after they succeed.
                VoortgangsDialoog = await ShowProgressMessageAlt($"GEBRUIKER LOGIN", "Bezig met het ophalen van uw accountgegevens.");
                try
                {
                    HttpClient API = new HttpClient
                    {
                        BaseAddress = new Uri("http://valnemexapi.example/")
                    };
                    API.DefaultRequestHeaders.Accept.Clear();
                    API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    HttpResponseMessage VersieResponse = await API.GetAsync($"api/version");
                    if (VersieResponse.IsSuccessStatusCode)
                    {
                        Versie NieuweVersie = await VersieResponse.Content.ReadAsAsync<Versie>();
                        // Any version number different from the local one shows a notice; status 0
                        // gives the orange notice and every other status the red one.
                        if (!NieuweVersie.Nummer.Equals(ViewModel.Instellingen.VersieNummer))
                        {
                            switch (NieuweVersie.Status)
                            {
                                case 0:
                                    UpdateBericht.Content = "UPDATE BESCHIKBAAR";
                                    UpdateBericht.Foreground = Brushes.Orange;
                                    break;
                                default:
                                    UpdateBericht.Content = "BELANGRIJKE UPDATE BESCHIKBAAR";
                                    UpdateBericht.Foreground = Brushes.Red;
                                    break;
                            }
                        }
                    }
                    // Constructing a MailAddress validates the stored email. A malformed address
                    // throws FormatException, which lands in the catch below and sends the flow
                    // down the offline path.
                    new MailAddress(Settings.Default.GebruikerEmail);
                    // Registers this email, machine ID and version with the server; a success
                    // response replaces Gebruiker with the account it returns.
                    HttpResponseMessage GebruikerResponse = await API.PutAsJsonAsync($"api/auth/API_KEY", new Gebruiker { Email = Settings.Default.GebruikerEmail, PID = Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Instellingen.VersieNummer });
                    if (GebruikerResponse.IsSuccessStatusCode)
                    {
                        Gebruiker gebruiker = await GebruikerResponse.Content.ReadAsAsync<Gebruiker>();
                        Gebruiker = gebruiker;
                    }
                    await VoortgangsDialoog.CloseAsync();
                    VoortgangsDialoog = null;
                    // A non-null ID means the email is known. AccountNiveau null then means the
                    // account exists but this machine is not yet confirmed for it.
                    if (Gebruiker.ID != null)
                    {
                        if (Gebruiker.AccountNiveau != null)
                        {
                            // TOS value 1 opens the full application; any other value leaves only
                            // the terms page reachable.
                            if (Gebruiker.TOS.Equals(1))
                            {
                                OpenValnemex(true);
                            }
                            else
                            {
                                SluitValnemex();
                            }
                        }
                        else
                        {
                            // Confirming a new location is offered only while fewer than 3
                            // refusals have been counted.
                            if (ToegangGeweigerdAantal < 3)
                            {
                                bool LocatieWijzigen = false;
                                // The continuation runs before the await completes, so
                                // LocatieWijzigen is already set when it is tested on the next
                                // line.
                                await ShowMessage("NIEUWE LOCATIE", "Dit is een nieuwe locatie, wilt u deze locatie bevestigen?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith(delegate (Task<MessageDialogResult> Parameter)
                                {
                                    if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                                    {
                                        LocatieWijzigen = true;
                                    }
                                });
                                if (LocatieWijzigen)
                                {
                                    DateTime DatumNu = DateTime.Now;
                                    // The code is generated on this machine and mailed through the
                                    // API; the typed answer is compared locally against this same
                                    // string.
                                    string VerificatieCode = VerificatieCodeAanmaken();
                                    Mail Mail = new Mail
                                    {
                                        Aan = Settings.Default.GebruikerEmail,
                                        Onderwerp = $"ValneMex Verificatiecode",
                                        Bericht = $"Vul de onderstaande verificatiecode in om de nieuwe locatie te bevestigen:{Environment.NewLine}{Environment.NewLine}{VerificatieCode}{Environment.NewLine}{Environment.NewLine}({DatumNu})"
                                    };
                                    _ = await API.PutAsJsonAsync($"api/mail/API_KEY", Mail);
                                    // The input continuation runs off the UI thread, so the
                                    // comparison and the follow-up calls are posted to the
                                    // dispatcher.
                                    await DialogManager.ShowInputAsync(this, $"NIEUWE LOCATIE", $"Er is een verificatiecode verstuurd naar '{Settings.Default.GebruikerEmail}' om de nieuwe locatie te bevestigen.{Environment.NewLine}{Environment.NewLine}Datum: {DatumNu}").ContinueWith(async delegate (Task<string> Parameter)
                                    {
                                        if (!string.IsNullOrWhiteSpace(Parameter.Result))
                                        {
                                            await Dispatcher.BeginInvoke(new Action(async () =>
                                            {
                                                // The entry is trimmed but compared
                                                // case-sensitively, so lowercase letters do not
                                                // match the uppercase code.
                                                if (Parameter.Result.Trim().Equals(VerificatieCode))
                                                {
                                                    // After a correct code, the account is updated with
                                                    // the new machine ID, reusing the IV from the
                                                    // earlier response.
                                                    HttpResponseMessage AuthResponse = await API.PutAsJsonAsync($"api/authupdate/API_KEY", new Gebruiker { Email = Settings.Default.GebruikerEmail, IV = Gebruiker.IV, PID = Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Instellingen.VersieNummer });
                                                    if (AuthResponse.IsSuccessStatusCode)
                                                    {
                                                        Gebruiker Auth = await AuthResponse.Content.ReadAsAsync<Gebruiker>();
                                                        Gebruiker = Auth;
                                                    }
                                                    if (Gebruiker.TOS.Equals(1))
                                                    {
                                                        OpenValnemex(true);
                                                    }
                                                    else
                                                    {
                                                        SluitValnemex();
                                                    }
                                                }
                                                else
                                                {
                                                    // A wrong code counts as a refusal and restarts from
                                                    // the email prompt.
                                                    ToegangGeweigerdAantal++;
                                                    NieuweGebruiker();
                                                }
                                            }));
                                        }
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // An unknown email is sent for whitelisting; a non-null AccountNiveau in
                        // the response means the email may register.
                        HttpResponseMessage AuthorizationResponse = await API.PutAsJsonAsync($"api/whitelist/API_KEY", Gebruiker);
                        if (AuthorizationResponse.IsSuccessStatusCode)
                        {
                            Gebruiker Auth = await AuthorizationResponse.Content.ReadAsAsync<Gebruiker>();
                            Gebruiker = Auth;
                        }
                        // The local version number is written into the account before it is sent
                        // to the registration call.
                        Gebruiker.VersieHuidig = ViewModel.Instellingen.VersieNummer;
                        if (Gebruiker.AccountNiveau != null)
                        {
                            bool GebruikerAanmaken = false;
                            // As above, the awaited continuation sets GebruikerAanmaken before it
                            // is tested.
                            await ShowMessage("NIEUWE GEBRUIKER", "Dit is een nieuwe gebruiker, wilt u deze gebruiker bevestigen?", MessageDialogStyle.AffirmativeAndNegative).ContinueWith(delegate (Task<MessageDialogResult> Parameter)
                            {
                                if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                                {
                                    GebruikerAanmaken = true;
                                }
                            });
                            if (GebruikerAanmaken)
                            {
                                DateTime DatumNu = DateTime.Now;
                                string VerificatieCode = VerificatieCodeAanmaken();
                                Mail Mail = new Mail
                                {
                                    Aan = Settings.Default.GebruikerEmail,
                                    Onderwerp = $"ValneMex Verificatiecode",
                                    Bericht = $"Beste gebruiker,{Environment.NewLine}{Environment.NewLine}U heeft zich zojuist aangemeld als gebruiker van ValneMex. Uw gebruikersaccount is het mailadres waarop u dit bericht ontvangt.{Environment.NewLine}{Environment.NewLine}Vul de onderstaande verificatiecode in om u als nieuwe gebruiker te bevestigen:{Environment.NewLine}{Environment.NewLine}{VerificatieCode}{Environment.NewLine}{Environment.NewLine}({DatumNu}){Environment.NewLine}{Environment.NewLine}Om de software te kunnen gebruiken dient u vervolgens akkoord te gaan met de privacyverklaring en de gebruikersovereenkomst.{Environment.NewLine}{Environment.NewLine}U kunt aanvinken of u in de toekomst mail van ons wenst te ontvangen.{Environment.NewLine}{Environment.NewLine}Vriendelijke groet,{Environment.NewLine}{Environment.NewLine}Jan de Vries{Environment.NewLine}Stichting ALLARO"
                                };
                                _ = await API.PutAsJsonAsync($"api/mail/API_KEY", Mail);
                                await DialogManager.ShowInputAsync(this, $"NIEUWE GEBRUIKER", $"Er is een verificatiecode verstuurd naar '{Settings.Default.GebruikerEmail}' om de nieuwe gebruiker te bevestigen.{Environment.NewLine}{Environment.NewLine}Datum: {DatumNu}").ContinueWith(async delegate (Task<string> Parameter)
                                {
                                    if (!string.IsNullOrWhiteSpace(Parameter.Result))
                                    {
                                        await Dispatcher.BeginInvoke(new Action(async () =>
                                        {
                                            if (Parameter.Result.Trim().Equals(VerificatieCode))
                                            {
                                                // After registration the window always goes to the
                                                // terms page, because a new user must first accept
                                                // the terms before the application opens.
                                                HttpResponseMessage AuthResponse = await API.PutAsJsonAsync($"api/authnew/API_KEY", Gebruiker);
                                                if (AuthResponse.IsSuccessStatusCode)
                                                {
                                                    Gebruiker Auth = await AuthResponse.Content.ReadAsAsync<Gebruiker>();
                                                    Gebruiker = Auth;
                                                }
                                                SluitValnemex();
                                            }
                                            else
                                            {
                                                ToegangGeweigerdAantal++;
                                                NieuweGebruiker();
                                            }
                                        }));
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Refused access: each refusal is counted, and the email prompt comes
                            // back only while the count stays below 3; the third refusal ends the
                            // prompts.
                            _ = await ShowMessage("FOUT", "Toegang voor '" + Settings.Default.GebruikerEmail + "' geweigerd.");
                            ToegangGeweigerdAantal++;
                            if (ToegangGeweigerdAantal < 3)
                            {
                                NieuweGebruiker();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in the online flow, including a malformed email or a failed
                    // request, switches to the offline rule below.
                    Online = false;
                }
            }
            if (!Online)
            {
                _ = Settings.Default.SynchronisatieDatum;
                // Days counts whole days only, so 4 days and 23 hours gives 4 and still opens
                // offline. At 5 days or more nothing opens.
                double SyncAantalDagen = DateTime.Now.Subtract(Settings.Default.SynchronisatieDatum).Days;
                if (SyncAantalDagen < 5)
                {
                    OpenValnemex(false);
                }
            }
        }

        public string VerificatieCodeAanmaken()
        {
            // The 36 symbols are the digits and the uppercase letters, so index 28 is S.
            string[] Getallen = "0,1,2,3,4,5,6,7,8,9,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z".Split(',');
            string VerificatieCode = string.Empty;
            using (RandomNumberGenerator Generator = RandomNumberGenerator.Create())
            {
                byte[] Buffer = new byte[1];
                // The result is always 8 characters taken from the cryptographic generator.
                for (int i = 0; i < 8; i++)
                {
                    do
                    {
                        Generator.GetBytes(Buffer);
                    }
                    while (Buffer[0] >= 252);
                    int Getal = Buffer[0] % 36;
                    VerificatieCode += Getallen[Getal];
                }
            }
            return VerificatieCode;
        }

        private void SluitValnemex()
        {
            // Disabling these two pages and selecting Voorwaarden leaves only the terms page in
            // use.
            Home.IsEnabled = false;
            Info.IsEnabled = false;
            Menu.SelectedItem = Voorwaarden;
        }
    }
}
