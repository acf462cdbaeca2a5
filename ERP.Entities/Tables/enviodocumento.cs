using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table enviodocumento of the ERP database.</summary>
    public partial class enviodocumento
    {
        public int id { get; set; }
        public int documentID { get; set; }
    }
}
