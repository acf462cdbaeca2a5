/*
 * Holds one dircontactbase row with a description, an esdireccion flag, audit fields and an
 * optional link to another dircontactbase.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table dircontactbase of the ERP database.</summary>
    public partial class dircontactbase
    {
        public long id { get; set; }
        public string creadopor { get; set; }
        public string descripcion { get; set; }
        /// <summary>
        /// Nullable long of the same type as id, so a row can reference another row or hold null
        /// for none.
        /// </summary>
        public long? dircontactbasepadreID { get; set; }
        public bool esdireccion { get; set; }
        public DateTime fechacreacion { get; set; }
        public DateTime fechamodifica { get; set; }
        public string modificadopor { get; set; }
    }
}
