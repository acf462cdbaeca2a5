using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itfpago_aux of the ERP database.</summary>
    public partial class itfpago_aux
    {
        public int id { get; set; }
        public int? chequeID { get; set; }
        public int? documentID { get; set; }
        public decimal vrfpago { get; set; }
    }
}
