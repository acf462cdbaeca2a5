/*
 * Holds one versionsincro row: an int numversion for a tabla within an empresaID, with a nullable
 * fechahora.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table versionsincro of the ERP database.</summary>
    public partial class versionsincro
    {
        public int id { get; set; }
        public DateTime? fechahora { get; set; }
        public int numversion { get; set; }
        public string tabla { get; set; }
        public int empresaID { get; set; }
    }
}
