/*
 * Holds a grupoter row keyed by a string codigo and lists its tergrupo rows in a collection that
 * starts as an empty set.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table grupoter of the ERP database.</summary>
    public partial class grupoter
    {
        public string codigo { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public virtual ICollection<tergrupo> tergrupos { get; set; } = new HashSet<tergrupo>();
    }
}
