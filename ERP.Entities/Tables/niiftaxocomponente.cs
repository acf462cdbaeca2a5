using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table niiftaxocomponente of the ERP database.</summary>
    public partial class niiftaxocomponente
    {
        public int id { get; set; }
    }
}
