/*
 * Holds one user's account data as a plain property bag, with most counters and flags nullable so
 * that an absent value stays distinct from zero or false.
 */
using System;

namespace ValneMex
{
    public class Gebruiker
    {
        public string Key { get; set; }
        public int? ID { get; set; }
        public string Email { get; set; }
        public string IV { get; set; }
        public string PID { get; set; }
        public int? AantalTellingen { get; set; }
        public int? AantalMetingen { get; set; }
        public int? AantalNetatmo { get; set; }
        public int? AantalArchief { get; set; }
        public int? AccountNiveau { get; set; }
        public string Versie { get; set; }
        public string VersieHuidig { get; set; }
        public bool? VersieNieuw { get; set; }
        public bool? Mailing { get; set; }
        public int? TOS { get; set; }
        public int? Inactief { get; set; }
        /// <summary>
        /// An exception can be kept on the same object next to the data.
        /// </summary>
        public Exception Exception { get; set; }
    }
}
