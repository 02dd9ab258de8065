/*
 * Builds the tooltip text for a radar cell, using the same list choice and scaling as the colour
 * converter. The list positions are shifted down by one because no legend is bound here.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ValneMex
{
    /// <summary>
    /// Converter voor de inhoud van de tooltip bij de radarvlakken
    /// </summary>
    public class RadarToolTipConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Bereken neerslag in gekozen tijdschaal
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int Modus = 0;
            int.TryParse(values[0].ToString(), out Modus);
            int TijdsstrookIndex = 0;
            int.TryParse(values[1].ToString(), out TijdsstrookIndex);
            // Mode 0 reads values[2], mode 1 reads values[3] and mode 2 reads values[4].
            List<double> Oppervlakken = values[Modus + 2] as List<double>;
            String result = string.Empty;
            if (Oppervlakken != null)
            {
                double Oppervlak = Oppervlakken[TijdsstrookIndex];
                Oppervlak /= 10000;
                // Example: 25000 in mode 1 becomes 2.5 × 6 = 15 and shows as 15.00 mm/h. The "F"
                // format uses the current thread culture, so the separator may be a comma. Any
                // other mode shows the unscaled value in mm.
                if (Modus.Equals(0))
                {
                    Oppervlak *= 12;
                    result = Oppervlak.ToString("F") + " mm/h";
                }
                else if (Modus.Equals(1))
                {
                    Oppervlak *= 6;
                    result = Oppervlak.ToString("F") + " mm/h";
                }
                else if (Modus.Equals(2))
                {
                    Oppervlak *= 1;
                    result = Oppervlak.ToString("F") + " mm/h";
                }
                else
                {
                    result = Oppervlak.ToString("F") + " mm";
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
