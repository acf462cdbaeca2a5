using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Columns of table meta the goal reads take: its name, what it measures (DimensionMeta) and its class (0 sales values, 1 collections, 2 sales quantities ...).</summary>
    public partial class meta
    {
        public string nombre { get; set; }
        public int dimensionmeta { get; set; }
        public int clasemeta { get; set; }
    }
}
