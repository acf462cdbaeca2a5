using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimarticuloconfig of the ERP database.</summary>
    public partial class artgrupodimarticuloconfig
    {
        public int id { get; set; }
        public bool activo { get; set; }
        public int dimensionid { get; set; }
        public int grupodimarticuloID { get; set; }
        public string numerolinea { get; set; }
        public decimal preciocompra { get; set; }
        public decimal precioventa { get; set; }
    }
}
