using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table revelacion of the ERP database.</summary>
    public partial class revelacion
    {
        public int id { get; set; }
        public int? documentID { get; set; }
        public virtual documento documento { get; set; }
    }
}
