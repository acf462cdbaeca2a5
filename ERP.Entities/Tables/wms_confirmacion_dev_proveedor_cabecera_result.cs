/*
 * Result row with fecha, numfic and terceroID; its NotMapped detalles list is not read from the
 * query, stays null until assigned, and holds proveedor detalle rows.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_confirmacion_dev_proveedor_cabecera_result</summary>
    public partial class wms_confirmacion_dev_proveedor_cabecera_result
    {
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public List<wms_confirmacion_dev_proveedor_detalle_result> detalles { get; set; }
        public DateTime fecha { get; set; }
        public string numfic { get; set; }
        public string terceroID { get; set; }
    }
}
