/*
 * Holds one cheque row whose banco navigation is bound to bancoID, together with several string
 * fields and a decimal valor.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table cheque of the ERP database.</summary>
    public partial class cheque
    {
        public int id { get; set; }
        public string bancoID { get; set; }
        public string beneficiarioID { get; set; }
        /// <summary>
        /// chequeID is a nullable int that sits alongside the row's own int id.
        /// </summary>
        public int? chequeID { get; set; }
        public string chequenum { get; set; }
        public string codi_bant { get; set; }
        public string codi_cli { get; set; }
        public string fcon_doc { get; set; }
        public string nomb_bant { get; set; }
        public string nume_doc { get; set; }
        public string sucursal { get; set; }
        public string titularID { get; set; }
        /// <summary>
        /// valo_doc, nume_doc and fcon_doc are kept as strings, separate from the decimal valor and
        /// the DateTime fecha.
        /// </summary>
        public string valo_doc { get; set; }
        public decimal valor { get; set; }
        public DateTime fecha { get; set; }
        /// <summary>
        /// Binds the banco navigation to bancoID through nameof, so renaming the property updates
        /// the mapping too.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(bancoID))]
        public virtual banco banco { get; set; }
    }
}
