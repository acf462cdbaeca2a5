/*
 * Maps a data area with its code, name, owning empresaID, and creation and update timestamps.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table areadatos of the ERP database.</summary>
    public partial class areadatos
    {
        public int id { get; set; }
        public string codigo { get; set; }
        public int empresaID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string nombre { get; set; }
    }
}
