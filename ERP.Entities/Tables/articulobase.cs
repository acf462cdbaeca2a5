using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table articulobase of the ERP database.</summary>
    public partial class articulobase
    {
        public long id { get; set; }
        public long? articulobasepadreID { get; set; }
        /// <summary>The variants of the base article (articulobase rows whose articulobasepadreID is this one).</summary>
        public virtual ICollection<articulobase> articulobases { get; set; } = new HashSet<articulobase>();
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public DateTime fbaja { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime finto { get; set; }
        public DateTime fupdate { get; set; }
        public string nombrebusqueda { get; set; }
        public int relacioninstanciatipo { get; set; }
        public int tipoproducto { get; set; }
        public virtual articulobase articulobasepadre { get; set; }
    }
}
