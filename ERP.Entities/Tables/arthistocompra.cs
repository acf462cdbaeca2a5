/*
 * Records an article's net unit purchase cost from one supplier for an empresa, over the range
 * from fechadesde to fechahasta.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table arthistocompra of the ERP database.</summary>
    public partial class arthistocompra
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public int empresaID { get; set; }
        public DateTime fechadesde { get; set; }
        public DateTime fechahasta { get; set; }
        public string proveedorID { get; set; }
        public decimal vrcostounitneto { get; set; }
    }
}
