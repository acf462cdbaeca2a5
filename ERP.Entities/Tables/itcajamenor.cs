using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itcajamenor of the ERP database.</summary>
    public partial class itcajamenor
    {
        public int id { get; set; }
    }
}
