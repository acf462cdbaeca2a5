using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table conceptosporausentismo of the ERP database.</summary>
    public partial class conceptosporausentismo
    {
        public int id { get; set; }
    }
}
