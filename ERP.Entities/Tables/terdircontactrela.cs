using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table terdircontactrela of the ERP database.</summary>
    public partial class terdircontactrela
    {
        public int id { get; set; }
        public int? dircontactbaseID { get; set; }
        public bool esdireccion { get; set; }
        public bool esprincipal { get; set; }
        public int? tercerobaseID { get; set; }
    }
}
