/*
 * Maps one row of the nomina table: a string codigo with no int id, a required periocidadnominaID
 * and a virtual grupoctas reference.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table nomina of the ERP database.</summary>
    public partial class nomina
    {
        public string codigo { get; set; }
        public string areacostoID { get; set; }
        public string ccostoID { get; set; }
        public string estado { get; set; }
        public string grupoctasID { get; set; }
        public string nombre { get; set; }
        public string patronalID { get; set; }
        public int periocidadnominaID { get; set; }
        public virtual grupoctas grupoctas { get; set; }
    }
}
