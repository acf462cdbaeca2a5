using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table categoriaproyecto of the ERP database.</summary>
    public partial class categoriaproyecto
    {
        public int id { get; set; }
        public string agrupar { get; set; }
        public int autonomoID { get; set; }
        public int? categoriagastoID { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public int empresaID { get; set; }
        public int? paisID { get; set; }
        public string tipo { get; set; }
        public string updating { get; set; }
    }
}
