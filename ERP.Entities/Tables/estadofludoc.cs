/*
 * Holds an estadofludoc row: an int key, a nombre, a required cierradocumento flag and a nullable
 * enviaemail flag.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table estadofludoc of the ERP database.</summary>
    public partial class estadofludoc
    {
        public int id { get; set; }
        public bool cierradocumento { get; set; }
        public bool? enviaemail { get; set; }
        public string nombre { get; set; }
    }
}
