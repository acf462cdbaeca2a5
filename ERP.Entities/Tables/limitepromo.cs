/*
 * Maps one row of the limitepromo table as plain auto-properties with no navigation references.
 * Among the IDs, only promocionID is nullable.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table limitepromo of the ERP database.</summary>
    public partial class limitepromo
    {
        public int id { get; set; }
        public bool activo { get; set; }
        public int articulobasevarianteID { get; set; }
        public string articuloID { get; set; }
        public decimal cantidad { get; set; }
        /// <summary>
        /// This decimal is kept alongside cantidad, and nothing here keeps it at or below cantidad.
        /// </summary>
        public decimal cantidadcumplida { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public int? promocionID { get; set; }
        public string vendedorID { get; set; }
    }
}
