using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table condipago of the ERP database.</summary>
    public partial class condipago
    {
        public string codigo { get; set; }
        public int cupo { get; set; }
        public decimal dtofin { get; set; }
        public DateTime fcreo { get; set; }
        public string fpago { get; set; }
        public string fpagoID { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
        public int plazo { get; set; }
    }
}
