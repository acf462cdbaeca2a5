using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tarete of the ERP database.</summary>
    public partial class tarete
    {
        public string codigo { get; set; }
        public decimal baseminima { get; set; }
        public int? claseimpuesto { get; set; }
        public string cuentaID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public int? impuestoID { get; set; }
        public string nombre { get; set; }
        public decimal porcentaje { get; set; }
        public int tiporetencion { get; set; }
        /// <summary>The retention's account (cuentaID).</summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(cuentaID))]
        public virtual cuenta cuenta_cuentaID { get; set; }
        /// <summary>The counter account of the retention, which balances its entry (022 SiigoPyme).</summary>
        public string cuentainversaID { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(cuentainversaID))]
        public virtual cuenta cuentainversa { get; set; }
    }
}
