using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ValneMex
{
    /// <summary>
    /// De zichtbaarheid van een radarvlak bepalen
    /// </summary>
    public class RadarVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Bepaal of een radarvlak zichtbaar is
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Bound layout: [0] mode, [1] mode-0 flag, [2] radar value, [3] band index, [4] mode-1
            // flag, [5] mode-2 flag, [6] radar display, [7] current and [8] selected Histogram,
            // [9] band display, [10] municipality display, [11] inside flag, [12..] extra flags.
            Visibility Zichtbaarheid = Visibility.Collapsed;
            int Modus = 0;
            int.TryParse(values[0].ToString(), out Modus);
            Histogram HuidigeHistogram = (Histogram)values[7];
            Histogram GeselecteerdHistogram = (Histogram)values[8];
            bool RadarWeergave;
            bool.TryParse(values[6].ToString(), out RadarWeergave);
            bool TijdsstrookWeergave;
            bool.TryParse(values[9].ToString(), out TijdsstrookWeergave);
            bool GemeenteWeergave;
            bool.TryParse(values[10].ToString(), out GemeenteWeergave);
            bool GemeenteBinnenWeergave;
            bool.TryParse(values[11].ToString(), out GemeenteBinnenWeergave);
            // Modes 0 and 1 require the current Histogram's Code to equal the selected one's.
            if (HuidigeHistogram.Code.Equals(GeselecteerdHistogram.Code))
            {
                //Hier komt de volgende voorwaarde; is de huidige gemeente geselecteerd, is het een binnen gemeente en staat de weergave van binnengemeente aan of is het een buiten gemeente en staat deze aan
                if ((TijdsstrookWeergave && GemeenteBinnenWeergave) || (GemeenteWeergave && !GemeenteBinnenWeergave))
                {
                    if (RadarWeergave)
                    {
                        if (Modus.Equals(0))
                        {
                            //Controleren of de radarweergave en tijdsstrookweergave zichtbaar moeten zijn
                            bool TijdsstrookWaarde = true;
                            // On a failed parse TryParse writes false, so the initial true never
                            // survives an unparsable value.
                            bool.TryParse(values[1].ToString(), out TijdsstrookWaarde);
                            double RadarOppervlak = 0;
                            double.TryParse(values[2].ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out RadarOppervlak);
                            int TijdsstrookIndex = 0;
                            int.TryParse(values[3].ToString(), out TijdsstrookIndex);
                            bool TijdsstrookNieuw = true;
                            // Any true among values[12..] hides the mode-0 element. With no extra
                            // values it can be shown.
                            for (int i = 12; i < values.Length; i++)
                            {
                                bool TijdsstrookTVar = false;
                                bool.TryParse(values[i].ToString(), out TijdsstrookTVar);
                                if (TijdsstrookTVar)
                                {
                                    TijdsstrookNieuw = false;
                                }
                            }
                            if (TijdsstrookNieuw)
                            {
                                // The radar value is compared with the band index as a number. For
                                // example, 2.5 shows at index 2 but not at index 3.
                                if (TijdsstrookWaarde && RadarOppervlak > TijdsstrookIndex)
                                {
                                    Zichtbaarheid = Visibility.Visible;
                                }
                            }
                        }
                        else if (Modus.Equals(1))
                        {
                            bool TijdsstrookWaarde = true;
                            bool.TryParse(values[4].ToString(), out TijdsstrookWaarde);
                            if (TijdsstrookWaarde)
                            {
                                Zichtbaarheid = Visibility.Visible;
                            }
                        }
                    }
                }
            }
            // Mode 2 skips the selection check and depends only on the display flags and
            // values[5].
            if(Modus.Equals(2))
            {
                //Hier komt de volgende voorwaarde; is de huidige gemeente geselecteerd, is het een binnen gemeente en staat de weergave van binnengemeente aan of is het een buiten gemeente en staat deze aan
                if ((TijdsstrookWeergave && GemeenteBinnenWeergave) || (GemeenteWeergave && !GemeenteBinnenWeergave))
                {
                    if (RadarWeergave)
                    {
                        bool TemperatuurWaarde = true;
                        bool.TryParse(values[5].ToString(), out TemperatuurWaarde);
                        if (TemperatuurWaarde)
                        {
                            Zichtbaarheid = Visibility.Visible;
                        }
                    }
                }
            }
            return Zichtbaarheid;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
