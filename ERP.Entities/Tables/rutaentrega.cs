using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table rutaentrega of the ERP database.</summary>
    public partial class rutaentrega
    {
        public int id { get; set; }
        public int? clienteID { get; set; }
        public DateTime fcrea { get; set; }
        public int orden { get; set; }
        public string planillas { get; set; }
    }
}
