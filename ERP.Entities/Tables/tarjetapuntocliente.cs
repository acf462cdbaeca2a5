using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tarjetapuntocliente of the ERP database.</summary>
    public partial class tarjetapuntocliente
    {
        public int id { get; set; }
        public string clienteID { get; set; }
        public int? tarjetaID { get; set; }
    }
}
