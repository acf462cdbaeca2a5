using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table reglaart of the ERP database.</summary>
    public partial class reglaart
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public int? bodegaID { get; set; }
        public int? lineaID { get; set; }
        public int? marcaID { get; set; }
        public int? proveedorID { get; set; }
        public virtual meta meta { get; set; }
    }
}
