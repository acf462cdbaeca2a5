using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table inforiesgodet of the ERP database.</summary>
    public partial class inforiesgodet
    {
        public int id { get; set; }
        public string terceroID { get; set; }
    }
}
