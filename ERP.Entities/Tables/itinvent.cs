/*
 * Maps one row of the itinvent table as plain auto-properties. Only the two strings can hold null,
 * and nothing here validates the values.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table itinvent of the ERP database.</summary>
    public partial class itinvent
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string clasedoc { get; set; }
        public int documentID { get; set; }
        public DateTime fecha { get; set; }
    }
}
