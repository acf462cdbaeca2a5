/*
 * Holds a gsgrupoobjetoservicio row: a long key, codigo, descripcion, empresaID, updating and a
 * non-nullable fechacreacion that is DateTime.MinValue on a new instance.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsgrupoobjetoservicio of the ERP database.</summary>
    public partial class gsgrupoobjetoservicio
    {
        public long id { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public DateTime fechacreacion { get; set; }
        public string updating { get; set; }
    }
}
