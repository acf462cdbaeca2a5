using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table grupoctasfideprograma of the ERP database.</summary>
    public partial class grupoctasfideprograma
    {
        public int id { get; set; }
        public DateTime fupdate { get; set; }
    }
}
