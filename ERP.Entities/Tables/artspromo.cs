using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artspromo of the ERP database.</summary>
    public partial class artspromo
    {
        public int id { get; set; }
        public bool _TodosLosArts { get; set; }
        public int articulobasevarianteID { get; set; }
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        public bool debeReconstruirTodosArts { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string grupoID { get; set; }
        public string lineaID { get; set; }
        public string marcaID { get; set; }
        public int? promocionID { get; set; }
        public string proveedorID { get; set; }
        public virtual grupo grupo { get; set; }
    }
}
