/*
 * Colours a radar cell from one of several per-slot value lists. The mode picks the list, the
 * value is scaled, and the result is matched against legend thresholds in the same way as for
 * histograms.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ValneMex
{
    public class RadarKleurConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Converteert radaroppervlak naar kleur
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int Modus = 0;
            int.TryParse(values[0].ToString(), out Modus);
            int TijdsstrookIndex = 0;
            int.TryParse(values[1].ToString(), out TijdsstrookIndex);
            Legenda légenda = values[2] as Legenda;
            // The mode picks the list: mode 0 reads values[3], mode 1 reads values[4] and mode 2
            // reads values[5]. The strip index must fall within that list, otherwise indexing
            // throws.
            List<double> Oppervlak = values[Modus + 3] as List<double>;
            SolidColorBrush result = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
            if (Oppervlak != null)
            {
                double RadarWaarde = Oppervlak[TijdsstrookIndex];
                // Raw values are divided by 10000, then multiplied by 12, 6 or 1 for modes 0, 1
                // and 2. For example, 25000 in mode 0 gives 2.5 × 12 = 30. Other modes are not
                // multiplied.
                RadarWaarde /= 10000;
                //Afhankelijk van tijdschaal neemt de waarde toe
                if (Modus.Equals(0))
                {
                    RadarWaarde *= 12;
                }
                else if (Modus.Equals(1))
                {
                    RadarWaarde *= 6;
                }
                else if (Modus.Equals(2))
                {
                    RadarWaarde *= 1;
                }
                if (légenda != null)
                {
                    // The last colour in list order whose threshold is strictly below the scaled
                    // value wins. If nothing matches, the transparent brush is kept.
                    foreach (RadarKleur kleur in légenda.Kleuren)
                    {
                        double MinGrenswaarde = 0;
                        double.TryParse(kleur.Grenswaarde, NumberStyles.Any, CultureInfo.InvariantCulture, out MinGrenswaarde);
                        if (RadarWaarde > MinGrenswaarde)
                        {
                            result = new SolidColorBrush(kleur.Kleur);
                        }
                    }
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
