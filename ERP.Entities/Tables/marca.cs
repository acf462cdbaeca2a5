/*
 * Maps one row of the marca table: string codigo, nombre and TargetOps plus two non-nullable
 * DateTime columns.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table marca of the ERP database.</summary>
    public partial class marca
    {
        public string codigo { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
        public string TargetOps { get; set; }
    }
}
