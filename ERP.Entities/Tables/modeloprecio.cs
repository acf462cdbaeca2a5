using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table modeloprecio of the ERP database: a price model (method, cost base and rounding) that price lists name (listprecio.modeloprecioID).</summary>
    public partial class modeloprecio
    {
        public int id { get; set; }
        public int factorredondeo { get; set; }
        public string formularedondeo { get; set; }
        public string metodocalc { get; set; }
        public string nombre { get; set; }
        public string tipocostobase { get; set; }
    }
}
