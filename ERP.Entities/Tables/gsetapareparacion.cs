/*
 * Holds a gsetapareparacion row with a long key, text fields, empresaID and updating, plus a
 * finalizada flag that starts false on a new instance.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsetapareparacion of the ERP database.</summary>
    public partial class gsetapareparacion
    {
        public long id { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public bool finalizada { get; set; }
        public string nombre { get; set; }
        public string updating { get; set; }
    }
}
