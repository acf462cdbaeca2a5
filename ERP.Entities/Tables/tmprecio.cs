/*
 * Holds one tmprecio row: an articuloID with two decimals, valor and valormiva; nothing in this
 * class ties valormiva to valor.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmprecio of the ERP database.</summary>
    public partial class tmprecio
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public decimal valor { get; set; }
        public decimal valormiva { get; set; }
    }
}
