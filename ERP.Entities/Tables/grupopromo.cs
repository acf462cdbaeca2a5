/*
 * Holds a grupopromo row: an int key, a nombre, an activo flag that starts false on a new
 * instance, and two timestamps.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table grupopromo of the ERP database.</summary>
    public partial class grupopromo
    {
        public int id { get; set; }
        public bool activo { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
    }
}
