/*
 * Row type for table itcajamenor, keyed by an int id: one dated expense line under a cajamenor. It
 * records a concepto, a cost center, a supplier, free text and decimal amounts. Four ForeignKey
 * attributes bind each reference to its key column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace ERP.Entities
{
    /// <summary>Table itcajamenor of the ERP database: an expense paid from a petty-cash fund (cajamenor).</summary>
    public partial class itcajamenor
    {
        public int id { get; set; }
        /// <summary>
        /// cajamenorID is required, so every line must belong to a cajamenor.
        /// </summary>
        public int cajamenorID { get; set; }
        public string conceptoID { get; set; }
        public string ccostoID { get; set; }
        public string detalle { get; set; }
        public DateTime fecha { get; set; }
        public string proveedorID { get; set; }
        public string numexterno { get; set; }
        /// <summary>
        /// valor, vrbase and vrivanodesc are separate required decimals. Nothing here derives one
        /// from another.
        /// </summary>
        public decimal valor { get; set; }
        public decimal vrbase { get; set; }
        public decimal vrivanodesc { get; set; }
        [ForeignKey(nameof(cajamenorID))]
        public virtual cajamenor cajamenor { get; set; }
        [ForeignKey(nameof(conceptoID))]
        public virtual concepto concepto { get; set; }
        [ForeignKey(nameof(ccostoID))]
        public virtual ccosto ccosto { get; set; }
        /// <summary>
        /// The supplier reference is named tercero and is bound to proveedorID, not to a property
        /// called terceroID.
        /// </summary>
        [ForeignKey(nameof(proveedorID))]
        public virtual tercero tercero { get; set; }
    }
}
