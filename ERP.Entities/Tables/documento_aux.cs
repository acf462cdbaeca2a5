using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table documento_aux of the ERP database.</summary>
    public partial class documento_aux
    {
        public int id { get; set; }
        public bool anulado { get; set; }
        public int? areadatosID { get; set; }
        public string cobradorID { get; set; }
        public int empresaID { get; set; }
        public DateTime? fechaentrega { get; set; }
        public string geocoordenadas { get; set; }
        public bool imputado { get; set; }
        public DateTime? logfecreopkt { get; set; }
        public string numero { get; set; }
        public string repvendID { get; set; }
        public bool? revisado { get; set; }
        public bool sincronizado { get; set; }
        public string terceroID1 { get; set; }
        public string tipo { get; set; }
        public string vendedorID { get; set; }
        public virtual itcontab_aux itcontab_aux { get; set; }
        public virtual itfpago_aux itfpago_aux { get; set; }
    }
}
