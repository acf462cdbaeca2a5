/*
 * Links a base article to one variant by dimension values. Only articulobaseID is required, while
 * colorID, configuracionID, estiloID and tamanoID are nullable longs.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artdimvariantearticulo of the ERP database.</summary>
    public partial class artdimvariantearticulo
    {
        public long id { get; set; }
        public long articulobaseID { get; set; }
        public long? colorID { get; set; }
        public long? configuracionID { get; set; }
        public int dimensionarticulo { get; set; }
        public long? estiloID { get; set; }
        public int relacioninstancia { get; set; }
        public long? tamanoID { get; set; }
    }
}
