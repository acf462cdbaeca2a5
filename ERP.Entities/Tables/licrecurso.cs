/*
 * Maps one row of the licrecurso table: an id, an optional cuentausuarioID and a virtual
 * liccuentausuario reference.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licrecurso of the ERP database.</summary>
    public partial class licrecurso
    {
        public int id { get; set; }
        public int? cuentausuarioID { get; set; }
        public virtual liccuentausuario liccuentausuario { get; set; }
    }
}
