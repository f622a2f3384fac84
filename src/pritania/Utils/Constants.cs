/*
 * Holds process-wide static values. Constants keeps fixed strings, and AppData carries the zone
 * and login results that MainController writes and the carousel reads when fetching banners and
 * building links.
 */
using System.Windows.Automation;
using System.Windows.Forms;
using Microsoft.Win32;

namespace pritania.Utils
{
    class Constants
    {
        public Constants()
        {
        }
        
        /// <summary>
        /// Sent as the pooqzone query value and as pooqzonetype in the redirection URL.
        /// </summary>
        public static string PooqzoneType = "pcbang";
        public static string AppVersion = "4.0.4.17";
    }

    class AppData
    {
        public static string PooqzoneId { get; set; }
        public static bool isPooqzone { get; set; }
        public static string Credential { get; set; }
        public static string AgencyName { get; set; }
        public static string IsPlayycomic { get; set; }
        public static string IsPlayymovie { get; set; }
        public static string Uno { get; set; }
    }
}
