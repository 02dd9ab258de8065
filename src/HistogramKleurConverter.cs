/*
 * Maps a histogram value to a legend colour. It returns a fully transparent brush when there is no
 * legend or no threshold is exceeded.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace ValneMex
{
    public class HistogramKleurConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Converteert histogramwaarde naar kleur
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double HistogramWaarde = 0;
            double.TryParse(values[1].ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out HistogramWaarde);
            Legenda légenda = values[0] as Legenda;
            SolidColorBrush result = (SolidColorBrush)new BrushConverter().ConvertFrom("#00FFFFFF");
            if (légenda != null)
            {
                // Each colour whose threshold is strictly below the value overwrites the result,
                // so the last match in list order wins. With thresholds 0, 1 and 5, a value of 3
                // gets the colour for 1, and a value of exactly 1 gets the colour for 0. An
                // unparseable threshold counts as 0.
                foreach (RadarKleur kleur in légenda.Kleuren)
                {
                    double MinGrenswaarde = 0;
                    double.TryParse(kleur.Grenswaarde, NumberStyles.Any, CultureInfo.InvariantCulture, out MinGrenswaarde);
                    if (HistogramWaarde > MinGrenswaarde)
                    {
                        result = new SolidColorBrush(kleur.Kleur);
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
