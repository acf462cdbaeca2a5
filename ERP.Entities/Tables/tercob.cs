using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tercob of the ERP database.</summary>
    public partial class tercob
    {
        public int id { get; set; }
        public string clienteID { get; set; }
    }
}
