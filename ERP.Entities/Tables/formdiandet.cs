using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table formdiandet of the ERP database.</summary>
    public partial class formdiandet
    {
        public int id { get; set; }
        public int? coddianID { get; set; }
        public string cuentaID { get; set; }
    }
}
