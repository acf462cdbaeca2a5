using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table codeudor of the ERP database.</summary>
    public partial class codeudor
    {
        public int id { get; set; }
        public string codeudorID { get; set; }
        public string deudorID { get; set; }
    }
}
