using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table contacto of the ERP database.</summary>
    public partial class contacto
    {
        public int id { get; set; }
        public string email { get; set; }
        public string nombre1 { get; set; }
    }
}
