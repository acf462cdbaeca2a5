using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tercerobase of the ERP database.</summary>
    public partial class tercerobase
    {
        public long id { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
    }
}
