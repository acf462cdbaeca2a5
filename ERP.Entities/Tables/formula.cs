/*
 * Holds a formula row and exposes the conceptonomina rows linked to it as a list that starts
 * empty. redondeo, redondespecial and valoranual are stored as given, with no rule applied here.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table formula of the ERP database.</summary>
    public partial class formula
    {
        public int id { get; set; }
        public string codigo { get; set; }
        public virtual ICollection<conceptonomina> conceptonominas { get; set; } = new List<conceptonomina>();
        public string grupo { get; set; }
        public string nombre { get; set; }
        public int redondeo { get; set; }
        public bool redondespecial { get; set; }
        public bool valoranual { get; set; }
    }
}
