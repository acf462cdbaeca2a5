using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artdimvariantearticulo of the ERP database.</summary>
    public partial class artdimvariantearticulo
    {
        public int id { get; set; }
        public int? articulobaseID { get; set; }
        public int colorID { get; set; }
        public int configuracionID { get; set; }
        public string dimensionarticulo { get; set; }
        public int estiloID { get; set; }
        public string relacioninstancia { get; set; }
        public int tamanoID { get; set; }
    }
}
