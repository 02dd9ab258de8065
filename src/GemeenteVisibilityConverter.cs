/*
 * Decides whether an element tied to a histogram stays visible. It is visible when the first
 * display flag is on, except in mode 0: there a marked entry for the same municipality, with a
 * value above the strip index, collapses it. Positions 0 to 5 are fixed inputs. From position 6
 * on, the values form groups: a Histogram followed by triples of mark flag, value and inside flag.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ValneMex
{
    /// <summary>
    /// Natte gemeentes toeveoegen
    /// </summary>
    public class GemeenteVisibilityConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// Markeer natte gemeenten of losse tijdstippen
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility Zichtbaarheid = Visibility.Collapsed;
            int Modus;
            int.TryParse(values[0].ToString(), out Modus);
            int TijdsstrookIndex;
            int.TryParse(values[1].ToString(), out TijdsstrookIndex);
            bool Modus0Weergave;
            bool.TryParse(values[2].ToString(), out Modus0Weergave);
            Histogram HuidigeHistogram = (Histogram)values[3];
            bool OndergrensWeergave;
            bool.TryParse(values[4].ToString(), out OndergrensWeergave);
            bool IncludeGemeenteBuiten;
            bool.TryParse(values[5].ToString(), out IncludeGemeenteBuiten);
            // With the first display flag off, the element stays collapsed whatever the tail
            // holds.
            if (Modus0Weergave)
            {
                Zichtbaarheid = Visibility.Visible;
                if (Modus.Equals(0))
                {
                    int Index = 6;
                    Histogram HuidigeGeselecteerdHistogram = null;
                    // A Histogram sets which municipality the following triples belong to. A bool
                    // starts a triple, and all three of its values are used up together. Any other
                    // value is skipped. A bool must not come before the first Histogram, because
                    // the code comparison needs one.
                    while (Index < values.Length)
                    {
                        if (values[Index].GetType().Equals(typeof(Histogram)))
                        {
                            //Huidige gemeente bepalen
                            HuidigeGeselecteerdHistogram = (Histogram)values[Index];
                            Index++;
                        }
                        if (Index < values.Length)
                        {
                            if (values[Index].GetType().Equals(typeof(bool)))
                            {
                                // Only triples whose histogram code matches values[3] are
                                // evaluated; the others are skipped as a whole.
                                if (HuidigeHistogram.Code.Equals(HuidigeGeselecteerdHistogram.Code))
                                    {
                                        //De gemeente benaderen we, valt er regen bij de gemeente
                                        bool OverTeVoerenGemeente;
                                        bool.TryParse(values[Index].ToString(), out OverTeVoerenGemeente);
                                        double GemeenteWaarde;
                                        // Commas become dots before parsing. Under invariant
                                        // culture with NumberStyles.Any, a comma would be read as
                                        // a thousands separator and turn 4,5 into 45.
                                        double.TryParse(values[Index + 1].ToString().Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out GemeenteWaarde);
                                        bool BinnenGemeente;
                                        bool.TryParse(values[Index + 2].ToString(), out BinnenGemeente);
                                        if (OverTeVoerenGemeente)
                                        {
                                            // Example: with strip index 3 and a marked value of
                                            // 4.5, the element collapses if it is inside and the
                                            // inside display is on, or if it is outside and
                                            // outside inclusion is on.
                                            if (GemeenteWaarde > TijdsstrookIndex)
                                            {
                                                //Gemeente natmaken
                                                if ((OndergrensWeergave && BinnenGemeente) || (IncludeGemeenteBuiten && !BinnenGemeente))
                                                {
                                                    Zichtbaarheid = Visibility.Collapsed;
                                                }
                                            }
                                        }
                                    }
                                Index++;
                                Index++;
                                Index++;
                            }
                            else if (!values[Index].GetType().Equals(typeof(Histogram)))
                            {
                                Index++;
                            }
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
