using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table inforiesgo of the ERP database.</summary>
    public partial class inforiesgo
    {
        public int id { get; set; }
    }
}
