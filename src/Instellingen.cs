using System.ComponentModel;

namespace ValneMex
{
    //Deze klasse bevat de instellingen die voor het gehele model nodig zijn.
    public class Instellingen : INotifyPropertyChanged
    {
        #region 1) ALGEMEEN
        //De directory waarin projecten worden opgeslagen.
        private string _projectenDirectory;
        /// <summary>
        /// Starts as null, unlike the Netatmo fields, which start empty.
        /// </summary>
        public string ProjectenDirectory { get { return _projectenDirectory; } set { _projectenDirectory = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectenDirectory")); } }

        //Status van de applicatie tijdens het laden.
        private string _welkomStatus = string.Empty;
        /// <summary>
        /// Starts empty rather than null, so a bound status text shows nothing before the first
        /// update.
        /// </summary>
        public string WelkomStatus { get { return _welkomStatus; } set { _welkomStatus = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("WelkomStatus")); } }
        #endregion

        #region 2) VERSIE
        //Het versie nummer
        private string _versieNummer;
        /// <summary>
        /// The view model sets this to "3.0" at start-up. VersieDatum stays null until assigned.
        /// </summary>
        public string VersieNummer { get { return _versieNummer; } set { _versieNummer = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VersieNummer")); } }
        //De datum waarop de versie is uitgebracht.
        private string _versieDatum;
        public string VersieDatum { get { return _versieDatum; } set { _versieDatum = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("VersieDatum")); } }
        #endregion

        #region 3) NETATMO        
        //Netatmo E-mail adres
        private string _netatmoEmail = string.Empty;
        /// <summary>
        /// The Netatmo credential fields all start as empty strings, so they are not null until
        /// explicitly set to null.
        /// </summary>
        public string NetatmoEmail { get { return _netatmoEmail; } set { _netatmoEmail = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NetatmoEmail")); } }
        //Netatmo Wachtwoord voor eigen netwerkstation
        private string _netatmoWachtwoord = string.Empty;
        public string NetatmoWachtwoord { get { return _netatmoWachtwoord; } set { _netatmoWachtwoord = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NetatmoWachtwoord")); } }
        //Netatmo ID voor eigen netwerkstation
        private string _netatmoID = string.Empty;
        public string NetatmoID { get { return _netatmoID; } set { _netatmoID = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NetatmoID")); } }
        //Netatmo Secret voor eigen netwerkstation
        private string _netatmoSecret = string.Empty;
        public string NetatmoSecret { get { return _netatmoSecret; } set { _netatmoSecret = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NetatmoSecret")); } }
        //Dit event wordt afgevuurd telkens wanneer er een property in de instantie van de klasse de waarde veranderd.
        public event PropertyChangedEventHandler PropertyChanged;
        private bool _netatmoOpen = false;
        /// <summary>
        /// Starts false. Like the other settings, it announces every set.
        /// </summary>
        public bool NetatmoOpen { get { return _netatmoOpen; } set { _netatmoOpen = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("NetatmoOpen")); } }
        #endregion
    }
}
