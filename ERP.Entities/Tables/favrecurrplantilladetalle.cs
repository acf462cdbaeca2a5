using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table favrecurrplantilladetalle of the ERP database.</summary>
    public partial class favrecurrplantilladetalle
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public decimal cantidadpres { get; set; }
        public int favrecurrplantillaID { get; set; }
        public int? recursoID { get; set; }
        public decimal valor { get; set; }
        /// <summary>The article (service) the line bills, by articuloID.</summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(articuloID))]
        public virtual articulo articulo_articuloID { get; set; }
    }
}
