/*
 * Assigns a seguimiento dimension group to an article. Unlike the sibling link tables,
 * articulobaseID is nullable here, so a row may name no article.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimseguimientoarticulo of the ERP database.</summary>
    public partial class artgrupodimseguimientoarticulo
    {
        public long id { get; set; }
        public long? articulobaseID { get; set; }
        public long grupodimseguimientoID { get; set; }
    }
}
