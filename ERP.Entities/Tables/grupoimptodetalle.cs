/*
 * Holds one detail row: grupoimptoID is nullable, so a detail can stand without a group, while the
 * int imptoimpuestoID always carries a value for the imptoimpuesto navigation.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table grupoimptodetalle of the ERP database.</summary>
    public partial class grupoimptodetalle
    {
        public int Id { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public int? grupoimptoID { get; set; }
        public virtual imptoimpuesto imptoimpuesto { get; set; }
        public int imptoimpuestoID { get; set; }
    }
}
