using System;
namespace ValneMex
{
    //Deze klasse bevat de authenticatie gegevens die nodig zijn om data van het Netatmo netwerk te downloaden.
    public class NetatmoAuth
    {
        //Het authenticatie token.
        public string access_token { get; set; }
        //De vervaltijd van het token.
        public string expires_in { get; set; }
        //Het refresh token
        public string refresh_token { get; set; }
        /// <summary>
        /// Kept apart from expires_in, which is text. Combining the two is left to the caller.
        /// </summary>
        public DateTime Datum { get; set; }
    }
}
