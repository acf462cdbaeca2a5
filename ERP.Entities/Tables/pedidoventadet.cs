using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>
    /// Table pedidoventadet of the ERP database: lines of a customer sales order (pedidoventa by
    /// doctoid) with the inventory reference (article) ordered, the quantity ordered and the
    /// quantity already invoiced.
    /// </summary>
    public partial class pedidoventadet
    {
        public int pedidoventadetid { get; set; }
        public int doctoid { get; set; }
        public string invrefcodigo { get; set; }
        public decimal cantidadpedida { get; set; }
        public decimal cantidadfacturada { get; set; }
        public virtual articulo invref { get; set; }
    }
}
