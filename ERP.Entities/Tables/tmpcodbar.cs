using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmpcodbar of the ERP database.</summary>
    public partial class tmpcodbar
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string codbar1 { get; set; }
    }
}
