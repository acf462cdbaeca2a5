/*
 * Holds one row pairing a tipoatributoID with a valorID and an int orden, with artvalor as the
 * navigation for valorID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artopcionesvalortipoatributo of the ERP database.</summary>
    public partial class artopcionesvalortipoatributo
    {
        public int id { get; set; }
        public int orden { get; set; }
        public int tipoatributoID { get; set; }
        public int valorID { get; set; }
        public virtual artvalor artvalor { get; set; }
    }
}
