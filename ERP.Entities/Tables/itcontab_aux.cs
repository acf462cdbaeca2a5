using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itcontab_aux of the ERP database.</summary>
    public partial class itcontab_aux
    {
        public int id { get; set; }
        public int? docrelaID { get; set; }
        public int? documentID { get; set; }
        public string numdocr { get; set; }
        public string tdr { get; set; }
    }
}
