using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table fisico of the ERP database.</summary>
    public partial class fisico
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
    }
}
