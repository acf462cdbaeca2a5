using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table articulobase of the ERP database.</summary>
    public partial class articulobase
    {
        public int id { get; set; }
        public string articulobasepadre { get; set; }
        public int? articulobasepadreID { get; set; }
        public string articulobases { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public string fbaja { get; set; }
        public DateTime fcreo { get; set; }
        public string finto { get; set; }
        public DateTime fupdate { get; set; }
        public string nombrebusqueda { get; set; }
        public string relacioninstanciatipo { get; set; }
        public string tipoproducto { get; set; }
    }
}
