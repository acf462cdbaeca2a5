/*
 * Holds one terdircontactrela row with a long id that joins an optional dircontactbaseID to an
 * optional tercerobaseID, flagged by esdireccion and esprincipal.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table terdircontactrela of the ERP database.</summary>
    public partial class terdircontactrela
    {
        public long id { get; set; }
        public long? dircontactbaseID { get; set; }
        public bool esdireccion { get; set; }
        public bool esprincipal { get; set; }
        public long? tercerobaseID { get; set; }
    }
}
