using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table rutaven of the ERP database.</summary>
    public partial class rutaven
    {
        public int id { get; set; }
        public string vendedorID { get; set; }
    }
}
