/*
 * Holds one usuario row: an int id, a nombre, a deshabilitado flag that reads false when unset,
 * and fcreo and fupdate timestamps.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table usuario of the ERP database.</summary>
    public partial class usuario
    {
        public int id { get; set; }
        public bool deshabilitado { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
    }
}
