/*
 * Row type for table gsobjetoservicio, keyed by a long id and carrying a required empresaID and
 * fechacreacion. It declares no navigation properties, so grupoobjetoservicioID and articuloID
 * stay plain key values that callers must look up themselves.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gsobjetoservicio of the ERP database.</summary>
    public partial class gsobjetoservicio
    {
        public long id { get; set; }
        public string articuloID { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public DateTime fechacreacion { get; set; }
        public long grupoobjetoservicioID { get; set; }
        public int? lastsyncversion { get; set; }
        public string mainaccount { get; set; }
        public string nombre { get; set; }
        public string updating { get; set; }
    }
}
