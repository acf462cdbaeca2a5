/*
 * Carries one row of the wms_planilladetalle_result query as plain settable properties with no
 * logic of their own; only docrelaID may be null in a row.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_planilladetalle_result</summary>
    public partial class wms_planilladetalle_result
    {
        public string codcot { get; set; }
        public int codped { get; set; }
        public int? docrelaID { get; set; }
        public string estado { get; set; }
        public int orden { get; set; }
    }
}
