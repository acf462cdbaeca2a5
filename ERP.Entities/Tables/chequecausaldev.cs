using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table chequecausaldev of the ERP database.</summary>
    public partial class chequecausaldev
    {
        public int codigo { get; set; }
        public string nombre { get; set; }
    }
}
