/*
 * Maps one row of the licmoduloempresa table. modulo is a 16-bit short and recursoempresaID is
 * optional, next to a virtual licrecursoempresa reference.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licmoduloempresa of the ERP database.</summary>
    public partial class licmoduloempresa
    {
        public int id { get; set; }
        public short modulo { get; set; }
        public int? recursoempresaID { get; set; }
        public virtual licrecursoempresa licrecursoempresa { get; set; }
    }
}
