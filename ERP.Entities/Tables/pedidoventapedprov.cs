using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>
    /// Table pedidoventapedprov of the ERP database: how much of a customer order line
    /// (pedidoventadetid) was put on a supplier order (pproveedorid), and how much of it was invoiced.
    /// </summary>
    public partial class pedidoventapedprov
    {
        public int id { get; set; }
        public int pedidoventadetid { get; set; }
        public int pproveedorid { get; set; }
        public decimal cantidad { get; set; }
        public decimal cantidadfacturada { get; set; }
    }
}
