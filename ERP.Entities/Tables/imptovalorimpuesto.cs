/*
 * Row type for table imptovalorimpuesto: a decimal valor and limiteminimo for one impuestoID over
 * a date span.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table imptovalorimpuesto of the ERP database.</summary>
    public partial class imptovalorimpuesto
    {
        public int id { get; set; }
        public int impuestoID { get; set; }
        /// <summary>
        /// fechadesde is required, while fechahasta is nullable and may be left unset.
        /// </summary>
        public DateTime fechadesde { get; set; }
        public DateTime? fechahasta { get; set; }
        public decimal valor { get; set; }
        public decimal limiteminimo { get; set; }
        /// <summary>
        /// The tax row reached through this reference; impuestoID holds an int that matches
        /// imptoimpuesto.id.
        /// </summary>
        public virtual imptoimpuesto imptoimpuesto { get; set; }
    }
}
