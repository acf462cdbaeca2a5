/*
 * Holds one ctas row linking a cuentaID to a tipocuentaEnum string and a ctasid.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ctas of the ERP database.</summary>
    public partial class ctas
    {
        public int id { get; set; }
        public int ctasid { get; set; }
        public string cuentaID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string tipocuentaEnum { get; set; }
    }
}
