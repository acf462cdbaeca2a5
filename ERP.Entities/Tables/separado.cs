/*
 * Holds one separado row, keyed by an int id, that pairs an articuloID and a bodegaID with a
 * decimal cantidad.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table separado of the ERP database.</summary>
    public partial class separado
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        public decimal cantidad { get; set; }
    }
}
