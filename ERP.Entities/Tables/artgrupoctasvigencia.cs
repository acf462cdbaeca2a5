/*
 * Maps artgrupoctasvigencia: an id with fechacreacion, fupdate and factualizocosto, all of them
 * non-nullable dates.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupoctasvigencia of the ERP database.</summary>
    public partial class artgrupoctasvigencia
    {
        public int id { get; set; }
        public DateTime factualizocosto { get; set; }
        public DateTime fechacreacion { get; set; }
        public DateTime fupdate { get; set; }
    }
}
