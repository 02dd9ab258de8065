using System;
using System.Windows.Controls;

namespace ValneMex
{
    //Deze klasse wordt gebruikt om te controleren dat er alleen gehele getallen worden ingevoerd.
    public class IntValidation : ValidationRule
    {
        //Het aantal fouten
        public int Errors { get; set; }
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Empty input is accepted.
            if (value.Equals(String.Empty)) { return new ValidationResult(true, null); }
            else
            {
                // A failed parse leaves 0, so "abc" fails the comparison below while "0" passes.
                int.TryParse(value.ToString(), out int geheel_getal);
                // The round-trip comparison also rejects forms that parse but print differently,
                // such as "007", "+5" or " 5".
                if (geheel_getal.ToString().Equals(value.ToString())) { return new ValidationResult(true, null); }
                else { return new ValidationResult(false, "Vul een geheel getal in."); }
            }
        }
    }
}
