/*
 * Row type for table gstareaservicio, keyed by a long id and scoped by a required empresaID.
 * objetoservicio is an optional long with no navigation property, so a null means the row has no
 * link.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gstareaservicio of the ERP database.</summary>
    public partial class gstareaservicio
    {
        public long id { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public int? lastsyncversion { get; set; }
        public string mainaccount { get; set; }
        public string nombre { get; set; }
        public long? objetoservicio { get; set; }
        public string updating { get; set; }
    }
}
