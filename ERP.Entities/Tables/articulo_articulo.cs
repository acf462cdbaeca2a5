using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table articulo_articulo of the ERP database.</summary>
    public partial class articulo_articulo
    {
        public int id { get; set; }
    }
}
