using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table articulotiporelacion of the ERP database.</summary>
    public partial class articulotiporelacion
    {
        public int id { get; set; }
    }
}
