/*
 * Flat record that states whether a named job exists and is enabled, alongside its database and
 * two version strings.
 */
using ERP.Constants;
using static ERP.Constants.EnumsERP;

namespace Pritetra.WelneDor.DTOSmo
{
   public class JobOfPRITELOR
    {
        public string JobName { get; set; }

        public string JobNameRoot { get; set; }

        public string DataBaseName { get; set; }
        public bool Exist { get; set; }
        public bool Enabled { get; set; }

        public string VersionDB { get; set; } 
        public string VersionERP { get; set; } 
    }
}
