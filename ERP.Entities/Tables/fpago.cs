using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table fpago of the ERP database.</summary>
    public partial class fpago
    {
        public string codigo { get; set; }
        public string cuentaID { get; set; }
        public string detalle { get; set; }
        public int empresaID { get; set; }
        public bool encompegr { get; set; }
        public bool enfacompra { get; set; }
        public bool enfapos { get; set; }
        public bool enfaventa { get; set; }
        public bool ennotacreditocxp { get; set; }
        public bool ennotadebitocxc { get; set; }
        public bool enpedido { get; set; }
        public bool enrbopag { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        /// <summary>Payment method (codigo) that takes the rounding adjustment of a cash payment in this method.</summary>
        public string redondefectifpagoID { get; set; }
        /// <summary>Rounding factor (multiple) of cash payments, read from the adjustment payment method.</summary>
        public decimal? redondefectifactor { get; set; }
        /// <summary>Rounding method (FormulasRedondeo code) of cash payments.</summary>
        public string redondefectimetodo { get; set; }
        public string terceroID { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(redondefectifpagoID))]
        public virtual fpago redondefectifpago { get; set; }
        public int tipo { get; set; }
        public int? tipopago { get; set; }
        public virtual tercero tercero { get; set; }
    }
}
