using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table codigobarra of the ERP database.</summary>
    public partial class codigobarra
    {
        public int id { get; set; }
    }
}
