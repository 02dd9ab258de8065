using System;
using System.ComponentModel;

namespace ValneMex
{
    //Deze klasse bevat de benodigde netatmo instellingen.
    public class NetatmoInstellingen : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults: a 72-hour duration and a date two days back.
        /// </summary>
        public NetatmoInstellingen()
        {
            _duur = 72;
            // Built from year, month and day only, so the time is midnight. For example, at 14:30
            // on the 10th this gives 00:00 on the 8th.
            _datum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(-2);
        }

        //De duur in uren die bij de download wordt gebruikt.
        private double _duur;
        public double Duur { get { return _duur; } set { _duur = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Duur")); } }
        //De laatste dag van de te downloaden netatmo gegevens.
        private DateTime _datum;
        public DateTime Datum { get { return _datum; } set { _datum = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Datum")); } }
        //Dit event wordt afgevuurd telkens wanneer er een property in de instantie van de klasse de waarde veranderd.
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
