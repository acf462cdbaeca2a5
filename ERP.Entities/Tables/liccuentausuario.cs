using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table liccuentausuario of the ERP database.</summary>
    public partial class liccuentausuario
    {
        public int id { get; set; }
        public string terceroID { get; set; }
    }
}
