/*
 * Assigns a base article to a storage dimension group through two required long keys.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimalmacenamientoarticulo of the ERP database.</summary>
    public partial class artgrupodimalmacenamientoarticulo
    {
        public long id { get; set; }
        public long articulobaseID { get; set; }
        public long grupodimalmacenamientoID { get; set; }
    }
}
