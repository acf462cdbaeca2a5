/*
 * Holds a docuref row as plain properties with no navigations; it gives the reference three times
 * over, as a long refid, a string refstrid and an int reftabla, along with nombre, orden and url.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table docuref of the ERP database.</summary>
    public partial class docuref
    {
        public int id { get; set; }
        public string nombre { get; set; }
        public int orden { get; set; }
        public long refid { get; set; }
        public string refstrid { get; set; }
        public int reftabla { get; set; }
        public string url { get; set; }
    }
}
