/*
 * Result row with codigo and id; detalles is NotMapped, so the query never fills it and it stays
 * null until code assigns a list of detalle rows.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_confirmacion_dev_cliente_cabecera_result</summary>
    public partial class wms_confirmacion_dev_cliente_cabecera_result
    {
        public string codigo { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public List<wms_confirmacion_dev_cliente_detalle_result> detalles { get; set; }
        public int id { get; set; }
    }
}
