using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artsmodelopre of the ERP database: the articles (one, or of a brand, line or group, or all) a price model applies to, with its factors.</summary>
    public partial class artsmodelopre
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public decimal factor { get; set; }
        public decimal factor2 { get; set; }
        public string grupoID { get; set; }
        public string lineaID { get; set; }
        public string listprecioID { get; set; }
        public string marcaID { get; set; }
        public int modelopreID { get; set; }
        public bool tomarputilidadprecio { get; set; }
    }
}
