/*
 * Maps one row of the licencia table as six plain properties: an int id and five strings, any of
 * which may be null.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licencia of the ERP database.</summary>
    public partial class licencia
    {
        public int id { get; set; }
        public string bdmovil { get; set; }
        public string pwdmovil { get; set; }
        public string servidorbd { get; set; }
        public string servidorlocalbd { get; set; }
        public string usumovil { get; set; }
    }
}
