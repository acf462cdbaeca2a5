/*
 * Holds a fondoempleado row with a tipo, an fdesde to fhasta date range and two string IDs. Both
 * navigations, tercero and tercerofondo, target the tercero type, and nothing here checks that
 * fdesde precedes fhasta.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table fondoempleado of the ERP database.</summary>
    public partial class fondoempleado
    {
        public int id { get; set; }
        public string codigoEPSTrasladaAfiliado { get; set; }
        public DateTime fdesde { get; set; }
        public DateTime fhasta { get; set; }
        public string fondoID { get; set; }
        public string terceroID { get; set; }
        public string tipo { get; set; }
        public virtual tercero tercero { get; set; }
        public virtual tercero tercerofondo { get; set; }
    }
}
