using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table rutavenprogramacion of the ERP database: one programmed visit (date) of a route detail.</summary>
    public partial class rutavenprogramacion
    {
        public int id { get; set; }
        public int rutavendetID { get; set; }
        public DateTime fecha { get; set; }
        public virtual rutavendet rutavendet { get; set; }
    }
}
