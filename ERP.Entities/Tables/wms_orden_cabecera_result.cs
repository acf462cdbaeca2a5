/*
 * Result row with id, numfic, numext, codcot, estado, canast, a decimal bolsas and the nullable
 * decimals cajaco, cajare and pesped.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_orden_cabecera_result</summary>
    public partial class wms_orden_cabecera_result
    {
        public decimal bolsas { get; set; }
        public decimal? cajaco { get; set; }
        public decimal? cajare { get; set; }
        public string canast { get; set; }
        public string codcot { get; set; }
        /// <summary>
        /// Because of NotMapped, the query leaves detalles null, so code must assign the
        /// wms_orden_detalle_result list before reading it.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public List<wms_orden_detalle_result> detalles { get; set; }
        public string estado { get; set; }
        public int id { get; set; }
        public string numext { get; set; }
        public string numfic { get; set; }
        public decimal? pesped { get; set; }
    }
}
