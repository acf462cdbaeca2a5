/*
 * Maps one row of the objvenresultado table: vendedorID, names and the measure type as strings,
 * with two decimal amounts.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table objvenresultado of the ERP database.</summary>
    public partial class objvenresultado
    {
        public int id { get; set; }
        public string nombrecumplido { get; set; }
        public string nombreobjetivo { get; set; }
        /// <summary>
        /// pcumplimiento is a string rather than a number, so any arithmetic on it needs parsing
        /// first.
        /// </summary>
        public string pcumplimiento { get; set; }
        public string tipomedida { get; set; }
        public string vendedorID { get; set; }
        public decimal vrcumplido { get; set; }
        public decimal vrobjetivo { get; set; }
    }
}
