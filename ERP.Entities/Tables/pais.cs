using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table pais of the ERP database.</summary>
    public partial class pais
    {
        public long id { get; set; }
        public string codigo { get; set; }
        public string nombre { get; set; }
    }
}
