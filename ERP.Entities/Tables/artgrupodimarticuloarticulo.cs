/*
 * Assigns a base article to an article dimension group through two required long keys.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimarticuloarticulo of the ERP database.</summary>
    public partial class artgrupodimarticuloarticulo
    {
        public long id { get; set; }
        public long articulobaseID { get; set; }
        public long grupodimarticuloID { get; set; }
    }
}
