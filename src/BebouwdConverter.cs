/*
 * Decides whether a bound element is shown by combining a mode number with two flags, then may
 * hide it again based on a histogram's minute span and a strip index. Unparseable inputs fall back
 * to 0 or false through TryParse, so they behave as mode 0 with both flags off.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace ValneMex
{
    public class BebouwdConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility Zichtbaarheid = Visibility.Collapsed;
            int Modus;
            int.TryParse(values[0].ToString(), out Modus);
            bool Weergave;
            bool.TryParse(values[1].ToString(), out Weergave);
            bool Tijdsstrook;
            bool.TryParse(values[2].ToString(), out Tijdsstrook);
            // Each of modes 0, 1 and 2 needs a different flag pair: both on, only the first on, or
            // only the second on. Any other mode stays Collapsed.
            switch(Modus)
            {
                case 0:
                    if (Weergave & Tijdsstrook)
                    {
                        Zichtbaarheid = Visibility.Visible;
                    }
                    break;
                case 1:
                    if (Weergave && !Tijdsstrook)
                    {
                        Zichtbaarheid = Visibility.Visible;
                    }
                    break;
                case 2:
                    if (!Weergave & Tijdsstrook)
                    {
                        Zichtbaarheid = Visibility.Visible;
                    }
                    break;
            }
            // Positions 3 and 4 are read only when more than three values are bound, and position
            // 3 must then be a Histogram. For example, Minuten 60 with strip index 1 is collapsed
            // by the second test, and Minuten 20 with index 7 is collapsed by the first.
            if(values.Length > 3)
            {
                Histogram DetailHistogram = (Histogram)values[3];
                int TijdsstrookIndex;
                int.TryParse(values[4].ToString(), out TijdsstrookIndex);
                if (DetailHistogram.Minuten <= 30 && TijdsstrookIndex > 6)
                {
                    Zichtbaarheid = Visibility.Collapsed;
                }
                if (DetailHistogram.Minuten > 30 && TijdsstrookIndex < 2)
                {
                    Zichtbaarheid = Visibility.Collapsed;
                }
                if (DetailHistogram.Minuten > 360 && TijdsstrookIndex.Equals(2))
                {
                    Zichtbaarheid = Visibility.Collapsed;
                }
            }
            return Zichtbaarheid;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The visibility is computed one way only, so converting back is rejected.
            throw new NotSupportedException();
        }
    }
}
