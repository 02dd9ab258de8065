/*
 * Checks bound WPF input as a number written with a decimal point, and accepts empty input.
 */
using System; 
using System.Linq;
using System.Windows.Controls;
using System.Globalization;

namespace ValneMex
{
    //Deze klasse wordt gebruikt om te controleren of er een geldige double invoer is ingevuld.
    public class DoubleValidation : ValidationRule
    {
        public int Errors { get; set; }
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A comma is rejected before parsing because NumberStyles.Any lets the invariant
            // format read it as a thousands separator, so "1,5" would otherwise pass as 15; "1.5"
            // parses and passes.
            if (value.Equals(string.Empty)) { return new ValidationResult(true, null); }
            else if (value.ToString().Contains(','))
            { return new ValidationResult(false, "Vul een getal met een decimale punt in."); }
            else if (!Double.TryParse(value.ToString(), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out double getal)) { return new ValidationResult(false, "Vul een getal in."); }
            else { return new ValidationResult(true, null); }
        }
    }
}
