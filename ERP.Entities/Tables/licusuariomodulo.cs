/*
 * Maps one row of the licusuariomodulo table: a string tercerousuario, an optional moduloempresaID
 * and a virtual licmoduloempresa reference.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licusuariomodulo of the ERP database.</summary>
    public partial class licusuariomodulo
    {
        public int id { get; set; }
        public string tercerousuario { get; set; }
        public int? moduloempresaID { get; set; }
        public virtual licmoduloempresa licmoduloempresa { get; set; }
    }
}
