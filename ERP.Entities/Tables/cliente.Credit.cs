using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Columns of table cliente the credit check reads: the customer's receivables rating (CalificacionesCartera) and the date its credit limit expires.</summary>
    public partial class cliente
    {
        public string calificacion { get; set; }
        public DateTime? fechaexpiracupo { get; set; }
    }
}
