using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table logoempresa of the ERP database.</summary>
    public partial class logoempresa
    {
        public int id { get; set; }
        public int empresaID { get; set; }
        public byte[] logo { get; set; }
    }
}
