using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table inventdim of the ERP database.</summary>
    public partial class inventdim
    {
        public int id { get; set; }
    }
}
