using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>
    /// Table pedidoventa of the ERP database: customer sales orders (by document id, doctoid) that
    /// the supplier purchasing reads to build supplier orders from what customers ordered.
    /// </summary>
    public partial class pedidoventa
    {
        public int doctoid { get; set; }
        public DateTime fecha { get; set; }
        public string bodegaID { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(bodegaID))]
        public virtual bodega bodega { get; set; }
    }
}
