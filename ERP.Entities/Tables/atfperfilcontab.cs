using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table atfperfilcontab of the ERP database: the fixed-asset accounting profile, with its account rows.</summary>
    public partial class atfperfilcontab
    {
        public atfperfilcontab()
        {
            atfctasperfilcontab = new HashSet<atfctasperfilcontab>();
        }

        public int id { get; set; }
        public virtual ICollection<atfctasperfilcontab> atfctasperfilcontab { get; set; }
    }
}
