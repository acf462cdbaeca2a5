/*
 * Maps one row of the pediprov table together with its pediprovdet collection. Three of its date
 * columns are nullable.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pediprov of the ERP database.</summary>
    public partial class pediprov
    {
        public pediprov()
        {
            // The constructor starts the collection as an empty HashSet, so a new instance can
            // take detail rows straight away.
            pediprovdets = new HashSet<pediprovdet>();
        }

        public int id { get; set; }
        public string datosextra { get; set; }
        public DateTime fecha { get; set; }
        public DateTime? fsaldocanthasta { get; set; }
        public string nombre { get; set; }
        public DateTime? permuestradesde { get; set; }
        public DateTime? permuestrahasta { get; set; }
        public string proveedorID { get; set; }
        public string tipo { get; set; }
        public virtual ICollection<pediprovdet> pediprovdets { get; set; }
    }
}
