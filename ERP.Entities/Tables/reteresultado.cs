/*
 * Holds one reteresultado row tied to a documento, with a decimal valor, a fecha, an int orden and
 * a short procedimiento.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table reteresultado of the ERP database.</summary>
    public partial class reteresultado
    {
        public int id { get; set; }
        public int claseretecodigoid { get; set; }
        /// <summary>
        /// contratoID is the only nullable id here; claseretecodigoid, documentID and empresaID are
        /// plain ints and read 0 when they are not set.
        /// </summary>
        public int? contratoID { get; set; }
        public string detalle { get; set; }
        public int documentID { get; set; }
        public int empresaID { get; set; }
        public DateTime fecha { get; set; }
        public int orden { get; set; }
        public short procedimiento { get; set; }
        public string terceroID { get; set; }
        public decimal valor { get; set; }
        public virtual documento documento { get; set; }
    }
}
