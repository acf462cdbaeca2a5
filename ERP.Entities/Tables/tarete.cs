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
        public string cuenta_cuentaID { get; set; }
        public string cuentainversa { get; set; }
    }
}
