/*
 * Holds one atfactivo row with its costo, vidautil, fechaadquisicion and a dadodebaja flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table atfactivo of the ERP database.</summary>
    public partial class atfactivo
    {
        public int id { get; set; }
        public int grupoactivoID { get; set; }
        public string nombre { get; set; }
        public decimal costo { get; set; }
        /// <summary>
        /// The only nullable amount here, so null and 0 can be told apart.
        /// </summary>
        public decimal? valorresidual { get; set; }
        public int vidautil { get; set; }
        public DateTime fechaadquisicion { get; set; }
        public bool dadodebaja { get; set; }
    }
}
