using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_orden_detalle_result</summary>
    public partial class wms_orden_detalle_result
    {
        public string articuloID { get; set; }
        public decimal cantidadunds { get; set; }
        public int documentoID { get; set; }
        public string numfic { get; set; }
    }
}
