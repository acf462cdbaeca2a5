/*
 * Row type for table gssintoma, keyed by a long id. areasintomaID is required, while
 * objetoservicio and resolucion are optional long values with no navigation properties.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table gssintoma of the ERP database.</summary>
    public partial class gssintoma
    {
        public long id { get; set; }
        /// <summary>
        /// Non-nullable, so a new instance starts with 0 here until a caller assigns an area.
        /// </summary>
        public long areasintomaID { get; set; }
        public string codigo { get; set; }
        public int empresaID { get; set; }
        public int? lastsyncversion { get; set; }
        public string mainaccount { get; set; }
        public string nombre { get; set; }
        public long? objetoservicio { get; set; }
        public long? resolucion { get; set; }
        public string updating { get; set; }
    }
}
