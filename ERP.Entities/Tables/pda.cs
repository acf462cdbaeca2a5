/*
 * Maps one row of the pda table: string codigo, nombre and vendedorID plus an optional empresaID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pda of the ERP database.</summary>
    public partial class pda
    {
        public string codigo { get; set; }
        public int? empresaID { get; set; }
        public string nombre { get; set; }
        public string vendedorID { get; set; }
    }
}
