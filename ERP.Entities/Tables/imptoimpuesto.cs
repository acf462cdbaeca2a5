/*
 * Row type for table imptoimpuesto, keyed by an int id with a code, a name and the esLibroVentas
 * flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table imptoimpuesto of the ERP database.</summary>
    public partial class imptoimpuesto
    {
        public int id { get; set; }
        public string codigo { get; set; }
        public bool esLibroVentas { get; set; }
        /// <summary>
        /// Nullable int of the same type as id, so a row can name another imptoimpuesto row or
        /// none.
        /// </summary>
        public int? imptoimpuestoID { get; set; }
        public string nombre { get; set; }
        public int? claseimpuesto { get; set; }
    }
}
