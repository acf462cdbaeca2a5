using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table atfactivo of the ERP database.</summary>
    public partial class atfactivo
    {
        public int id { get; set; }
        public int grupoactivoID { get; set; }
    }
}
