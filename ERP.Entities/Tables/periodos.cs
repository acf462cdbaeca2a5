/*
 * Maps one row of the periodos table: ano and mes ints per empresaID, audit dates and four saldo
 * flags.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table periodos of the ERP database.</summary>
    public partial class periodos
    {
        public int id { get; set; }
        public int ano { get; set; }
        public int empresaID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public int mes { get; set; }
        /// <summary>
        /// The four flags are independent bools, each false on a new instance.
        /// </summary>
        public bool saldoactualizado { get; set; }
        public bool saldocuentaactualizado { get; set; }
        public bool saldodocumentoactualizado { get; set; }
        public bool saldoinventarioactualizado { get; set; }
    }
}
