using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artdimvariantearticulo of the ERP database.</summary>
    public partial class artdimvariantearticulo
    {
        public long id { get; set; }
        public long articulobaseID { get; set; }
        public int colorID { get; set; }
        public int configuracionID { get; set; }
        public int dimensionarticulo { get; set; }
        public int estiloID { get; set; }
        public int relacioninstancia { get; set; }
        public int tamanoID { get; set; }
    }
}
