/*
 * Holds one tmpcartera row: clienteID, vendedorID and nomvendedor, tipo and numero, fecha and
 * fechaven, optional vriva, vrsubtotal and vrtotal, and four numbered dias and vrDto fields.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmpcartera of the ERP database.</summary>
    public partial class tmpcartera
    {
        public int id { get; set; }
        public string clienteID { get; set; }
        /// <summary>
        /// The four dias fields and the four vrDto fields are all non-nullable decimals, so each
        /// reads 0 when unset.
        /// </summary>
        public decimal dias1sipagaAntesDe { get; set; }
        public decimal dias2sipagaAntesDe { get; set; }
        public decimal dias3sipagaAntesDe { get; set; }
        public decimal dias4sipagaAntesDe { get; set; }
        public DateTime fecha { get; set; }
        /// <summary>
        /// fechaven is a string while fecha is a DateTime, so comparing the two needs a parse
        /// first.
        /// </summary>
        public string fechaven { get; set; }
        public string nomvendedor { get; set; }
        public string numero { get; set; }
        public string tipo { get; set; }
        public string vendedorID { get; set; }
        public decimal vrDto1sipagaAntesDe { get; set; }
        public decimal vrDto2sipagaAntesDe { get; set; }
        public decimal vrDto3sipagaAntesDe { get; set; }
        public decimal vrDto4sipagaAntesDe { get; set; }
        /// <summary>
        /// vriva, vrsubtotal and vrtotal are nullable, so a missing amount is null, not 0; nothing
        /// in this class keeps vrtotal equal to vrsubtotal plus vriva.
        /// </summary>
        public decimal? vriva { get; set; }
        public decimal? vrsubtotal { get; set; }
        public decimal? vrtotal { get; set; }
    }
}
