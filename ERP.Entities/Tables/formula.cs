using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table formula of the ERP database.</summary>
    public partial class formula
    {
        public int id { get; set; }
        public string codigo { get; set; }
        public string conceptonominas { get; set; }
        public string nombre { get; set; }
        public string redondeo { get; set; }
        public string redondespecial { get; set; }
        public decimal valoranual { get; set; }
        public virtual grupo grupo { get; set; }
    }
}
