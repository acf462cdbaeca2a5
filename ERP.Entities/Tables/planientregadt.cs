/*
 * Maps one detail row of the planientregadt table: required documentID and planientregaID ints,
 * with virtual documento and planientrega references.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table planientregadt of the ERP database.</summary>
    public partial class planientregadt
    {
        public int id { get; set; }
        public int documentID { get; set; }
        /// <summary>
        /// itartidscontiene is a single string, and the class does no parsing of it.
        /// </summary>
        public string itartidscontiene { get; set; }
        public string observac { get; set; }
        public int orden { get; set; }
        public decimal pesodoc { get; set; }
        /// <summary>
        /// serviciotransporte and tipoempaque are plain ints with no range checks here.
        /// </summary>
        public int serviciotransporte { get; set; }
        public int tipoempaque { get; set; }
        public decimal vrtotaldoc { get; set; }
        public int planientregaID { get; set; }
        public virtual documento documento { get; set; }
        public virtual planientrega planientrega { get; set; }
    }
}
