using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artatributo of the ERP database.</summary>
    public partial class artatributo
    {
        public int id { get; set; }
        public string codigo_externo { get; set; }
        public string nombre { get; set; }
    }
}
