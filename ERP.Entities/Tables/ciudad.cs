/*
 * Holds one ciudad row with a long id, a string codigo and a dptoID string that has a dpto
 * navigation.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table ciudad of the ERP database.</summary>
    public partial class ciudad
    {
        public long id { get; set; }
        public string codigo { get; set; }
        public string dptoID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
        /// <summary>
        /// posicion is a non-nullable int and reads 0 when unset.
        /// </summary>
        public int posicion { get; set; }
        public virtual dpto dpto { get; set; }
    }
}
