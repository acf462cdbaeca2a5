/*
 * Maps one row of the periocidadnomina table: an int codigo, two decimal day counts, a fechainicio
 * and a nombre.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table periocidadnomina of the ERP database.</summary>
    public partial class periocidadnomina
    {
        public int codigo { get; set; }
        public decimal dias { get; set; }
        public decimal diaspagar { get; set; }
        public DateTime fechainicio { get; set; }
        public string nombre { get; set; }
    }
}
