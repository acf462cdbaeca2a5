/*
 * Result row with aptnap, articuloID, a decimal cantidadund and numfic; numfic also appears on the
 * proveedor cabecera result.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_confirmacion_dev_proveedor_detalle_result</summary>
    public partial class wms_confirmacion_dev_proveedor_detalle_result
    {
        public string aptnap { get; set; }
        public string articuloID { get; set; }
        public decimal cantidadund { get; set; }
        public string numfic { get; set; }
    }
}
