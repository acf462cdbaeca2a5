using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table placa of the ERP database.</summary>
    public partial class placa
    {
        public int id { get; set; }
        public string placa1 { get; set; }
    }
}
