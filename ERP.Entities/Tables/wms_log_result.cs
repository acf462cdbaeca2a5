using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Row of the stored procedure / query result wms_log_result</summary>
    public partial class wms_log_result
    {
        public DateTime fecha { get; set; }
        public string mensaje { get; set; }
        public string tipomensaje { get; set; }
    }
}
