/*
 * Maps one row of the pdasincrosaldosart table: articuloID and bodegaID strings, an optional
 * cantidad, a codpda, a required empresaID and fupdate, and a sincronizado flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pdasincrosaldosart of the ERP database.</summary>
    public partial class pdasincrosaldosart
    {
        public int id { get; set; }
        public string action { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        public decimal? cantidad { get; set; }
        public string codpda { get; set; }
        public int empresaID { get; set; }
        public DateTime fupdate { get; set; }
        public bool sincronizado { get; set; }
    }
}
