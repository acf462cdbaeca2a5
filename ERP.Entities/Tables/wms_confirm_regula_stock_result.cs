/*
 * Shape of one result row with no id property: articuloID, bodegaID, a decimal cantidad, clasedoc,
 * conceptoID, fecha, numfic, numreg, observac and signoa.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_confirm_regula_stock_result</summary>
    public partial class wms_confirm_regula_stock_result
    {
        public string articuloID { get; set; }
        public string bodegaID { get; set; }
        public decimal cantidad { get; set; }
        public string clasedoc { get; set; }
        public string conceptoID { get; set; }
        public DateTime fecha { get; set; }
        public string numfic { get; set; }
        public string numreg { get; set; }
        public string observac { get; set; }
        /// <summary>
        /// signoa is kept as a string, and this class does not apply it to cantidad.
        /// </summary>
        public string signoa { get; set; }
    }
}
