/*
 * Result row with articuloID, the decimals cantidad and cantmalestado, causalID and codigo; the
 * cliente cabecera result's detalles list holds this type.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_confirmacion_dev_cliente_detalle_result</summary>
    public partial class wms_confirmacion_dev_cliente_detalle_result
    {
        public string articuloID { get; set; }
        public decimal cantidad { get; set; }
        public decimal cantmalestado { get; set; }
        public string causalID { get; set; }
        public string codigo { get; set; }
    }
}
