using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tipodocgrupo of the ERP database.</summary>
    public partial class tipodocgrupo
    {
        public string codigo { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
    }
}
