/*
 * Maps one row of the licenciamovil table, with a reference to its licencia row.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table licenciamovil of the ERP database.</summary>
    public partial class licenciamovil
    {
        public int id { get; set; }
        public int licenciaID { get; set; }
        /// <summary>
        /// The attribute marks licenciaID as the key column behind the licencia navigation.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(licenciaID))]
        public virtual licencia licencia { get; set; }
        public string pda { get; set; }
    }
}
