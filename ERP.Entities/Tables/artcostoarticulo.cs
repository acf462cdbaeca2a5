/*
 * Holds an article's average cost for an empresa over the range from fechadesde to fechahasta.
 * Because vrcostopromedio is nullable, a range may carry no cost.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artcostoarticulo of the ERP database.</summary>
    public partial class artcostoarticulo
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public int empresaID { get; set; }
        public DateTime fechadesde { get; set; }
        public DateTime fechahasta { get; set; }
        public DateTime fupdate { get; set; }
        public decimal? vrcostopromedio { get; set; }
    }
}
