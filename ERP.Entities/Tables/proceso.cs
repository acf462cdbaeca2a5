/*
 * Maps one row of the proceso table with an optional idpadre and a virtual proceso reference, so a
 * row can point at another row of the same type.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table proceso of the ERP database.</summary>
    public partial class proceso
    {
        public int id { get; set; }
        public int estado { get; set; }
        public DateTime fechahora { get; set; }
        public int? idpadre { get; set; }
        public string parametros { get; set; }
        public string resultado { get; set; }
        public string usuario { get; set; }
        public virtual proceso proceso_idpadre { get; set; }
    }
}
