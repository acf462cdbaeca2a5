using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table produ of the ERP database.</summary>
    public partial class produ
    {
        public int id { get; set; }
        public string invref { get; set; }
    }
}
