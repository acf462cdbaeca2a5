/*
 * Holds a dpto row with a long key, codigo, nombre and two timestamps, and exposes the virtual
 * pais navigation beside the string paisID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table dpto of the ERP database.</summary>
    public partial class dpto
    {
        public long id { get; set; }
        public string codigo { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
        public string paisID { get; set; }
        public virtual pais pais { get; set; }
    }
}
