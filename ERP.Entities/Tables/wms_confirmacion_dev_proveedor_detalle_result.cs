using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_confirmacion_dev_proveedor_detalle_result</summary>
    public partial class wms_confirmacion_dev_proveedor_detalle_result
    {
        public string numfic { get; set; }
    }
}
