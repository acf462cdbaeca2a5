/*
 * Maps one row of the planientrega table together with its planientregadt collection and virtual
 * tercero and vehiculo references. Totals such as numfacturas, pesofacturas, vrtotalfacturas and
 * ncajastotal are stored as plain values. Nothing in the class computes them from the detail rows.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table planientrega of the ERP database.</summary>
    public partial class planientrega
    {
        public planientrega()
        {
            // The constructor starts the detail collection empty, so rows can be added without a
            // null check.
            planientregadts = new HashSet<planientregadt>();
        }

        public int id { get; set; }
        public string ciudaddestinoIds { get; set; }
        public string ciudadorigenID { get; set; }
        public string estado { get; set; }
        public DateTime fecha { get; set; }
        public DateTime fechacreacion { get; set; }
        public DateTime fechalegaliza { get; set; }
        public int ncajastotal { get; set; }
        public string numexterno { get; set; }
        public int numfacturas { get; set; }
        public decimal pesofacturas { get; set; }
        public string tipo { get; set; }
        public string transportaID { get; set; }
        public bool usaserviciomensajeria { get; set; }
        public bool usaserviciopaqueteo { get; set; }
        public bool usaserviciovalores { get; set; }
        public int? vehiculoID { get; set; }
        public decimal vrtotalfacturas { get; set; }
        public virtual ICollection<planientregadt> planientregadts { get; set; }
        /// <summary>
        /// This navigation is named transportador, while the string ID among the other columns is
        /// named transportaID.
        /// </summary>
        public virtual tercero transportador { get; set; }
        public virtual vehiculo vehiculo { get; set; }
    }
}
