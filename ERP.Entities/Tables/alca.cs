/*
 * Maps table alca: the Key and alca_id ints, the detail, the delivered and original delivered
 * amounts, and an optional link to a documento.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table alca of the ERP database.</summary>
    public partial class alca
    {
        public int Key { get; set; }
        public int alca_id { get; set; }
        public string detalle { get; set; }
        public decimal entrega { get; set; }
        public decimal entregaoriginal { get; set; }
        /// <summary>
        /// This is nullable, so an alca row need not reference a documento; documentoreferenciaini
        /// is then null.
        /// </summary>
        public int? documentoreferenciainiID { get; set; }
        public virtual documento documentoreferenciaini { get; set; }
    }
}
