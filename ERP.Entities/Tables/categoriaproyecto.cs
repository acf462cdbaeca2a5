/*
 * Holds one categoriaproyecto row that belongs to a categoriagasto through categoriagastoID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table categoriaproyecto of the ERP database.</summary>
    public partial class categoriaproyecto
    {
        public long id { get; set; }
        public int agrupar { get; set; }
        /// <summary>
        /// autonomoID and paisID are nullable, unlike empresaID, which reads 0 when unset.
        /// </summary>
        public long? autonomoID { get; set; }
        /// <summary>
        /// long and non-nullable, matching categoriagasto.id, so every row points at a
        /// categoriagasto.
        /// </summary>
        public long categoriagastoID { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public int? paisID { get; set; }
        public int tipo { get; set; }
        public string updating { get; set; }
        public virtual categoriagasto categoriagasto { get; set; }
    }
}
