using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Columns of table metaitem the goal sheet writes and reads: its goal, the article, group or brand it measures and its period.</summary>
    public partial class metaitem
    {
        public int? metaID { get; set; }
        public string articuloID { get; set; }
        public string grupoID { get; set; }
        public string marcaID { get; set; }
        public DateTime? fdesde { get; set; }
        public DateTime? fhasta { get; set; }
    }
}
