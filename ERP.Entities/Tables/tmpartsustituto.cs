using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmpartsustituto of the ERP database.</summary>
    public partial class tmpartsustituto
    {
        public int id { get; set; }
        public string articuloID { get; set; }
    }
}
