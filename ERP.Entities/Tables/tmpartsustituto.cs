/*
 * Holds one tmpartsustituto row that pairs an articuloID with a sustitutoID, plus a nombre, two
 * decimal valorventa values and a short sku.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmpartsustituto of the ERP database.</summary>
    public partial class tmpartsustituto
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string sustitutoID { get; set; }
        /// <summary>
        /// sku is a short here, while tariva and tmpinventario keep sku as a string.
        /// </summary>
        public short sku { get; set; }
        public string nombre { get; set; }
        public decimal valorventa1 { get; set; }
        public decimal valorventa2 { get; set; }
    }
}
