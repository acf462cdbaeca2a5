/*
 * Result row with codcot, matcot and volume, all strings; wmsplanilladetalles is NotMapped and
 * stays null until code fills it.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_planilla_result</summary>
    public partial class wms_planilla_result
    {
        public string codcot { get; set; }
        public string matcot { get; set; }
        public string volume { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public List<wms_planilladetalle_result> wmsplanilladetalles { get; set; }
    }
}
