/*
 * Row type for table inventdimcombinacion, keyed by a long id. It ties one articuloID and
 * articulobasevarianteID to an inventdimID and a set of required int dimension IDs
 * (color_talla2ID, configID, talla1ID, talla3ID, sptfichatecnicaID). It declares no navigation
 * properties.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table inventdimcombinacion of the ERP database.</summary>
    public partial class inventdimcombinacion
    {
        public long id { get; set; }
        public bool activo { get; set; }
        public long articulobasevarianteID { get; set; }
        public string articuloID { get; set; }
        /// <summary>
        /// All five dimension IDs are non-nullable ints, so a new instance starts with 0 in each of
        /// them.
        /// </summary>
        public int color_talla2ID { get; set; }
        public int configID { get; set; }
        public int empresaID { get; set; }
        public string estado { get; set; }
        public long inventdimID { get; set; }
        public int sptfichatecnicaID { get; set; }
        public int talla1ID { get; set; }
        public int talla3ID { get; set; }
        public string updating { get; set; }
    }
}
