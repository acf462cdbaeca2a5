/*
 * Holds one artkit row that links two articulo rows: one through articuloID and the articulo
 * navigation, the other through kitID and the kit navigation.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artkit of the ERP database.</summary>
    public partial class artkit
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public decimal cantidad { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fechacreacion { get; set; }
        public DateTime fupdate { get; set; }
        public string kitID { get; set; }
        /// <summary>
        /// valor and presentacionID are nullable, so a missing value stays null instead of reading
        /// as 0 the way cantidad does.
        /// </summary>
        public decimal? valor { get; set; }
        public int? presentacionID { get; set; }
        public virtual articulo articulo { get; set; }
        public virtual articulo kit { get; set; }
        public virtual presentacion presentacion { get; set; }
    }
}
