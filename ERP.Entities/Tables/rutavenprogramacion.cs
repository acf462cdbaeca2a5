using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table rutavenprogramacion of the ERP database.</summary>
    public partial class rutavenprogramacion
    {
        public int id { get; set; }
        public virtual rutavendet rutavendet { get; set; }
    }
}
