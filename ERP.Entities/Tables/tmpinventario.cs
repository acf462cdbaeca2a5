using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table tmpinventario of the ERP database.</summary>
    public partial class tmpinventario
    {
        public string codigo { get; set; }
        public string ccostoID { get; set; }
        public string codigo2 { get; set; }
        public string descripcion { get; set; }
        public string descripcion2 { get; set; }
        public string detalle { get; set; }
        public string grupoID { get; set; }
        public string lineaID { get; set; }
        public string marcaID { get; set; }
        public string nombrepres { get; set; }
        public string nomlinea { get; set; }
        public string nommarca { get; set; }
        public string observacion { get; set; }
        public string pesot { get; set; }
        public decimal? saldo { get; set; }
        public string tarivaID { get; set; }
        public string tipo_inv { get; set; }
        public decimal valorventa1 { get; set; }
        public decimal valorventa2 { get; set; }
        public decimal valorventa3 { get; set; }
    }
}
