using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table atfperfilcontab of the ERP database.</summary>
    public partial class atfperfilcontab
    {
        public int id { get; set; }
        public virtual atfctasperfilcontab atfctasperfilcontab { get; set; }
    }
}
