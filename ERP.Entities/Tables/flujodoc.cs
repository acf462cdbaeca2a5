/*
 * Holds one flujodoc row, tied to a documento through the int documentID and, through nullable
 * ints, optionally to an itart, a planientrega and a planientregadt. The state appears twice, as
 * the string estado and the short estadoi, and this class keeps no rule linking the two.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table flujodoc of the ERP database.</summary>
    public partial class flujodoc
    {
        public int id { get; set; }
        public int documentID { get; set; }
        public string estado { get; set; }
        public short estadoi { get; set; }
        public DateTime fechahora { get; set; }
        public string observac { get; set; }
        public int? planientregaID { get; set; }
        public string usuario { get; set; }
        public int? itartID { get; set; }
        public int? planientregadtID { get; set; }
        public int empresaID { get; set; }
        public virtual documento documento { get; set; }
        public virtual itart itart { get; set; }
        public virtual planientrega planientrega { get; set; }
        public virtual planientregadt planientregadt { get; set; }
    }
}
