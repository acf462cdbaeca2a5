/*
 * Plain row class with an int key, an int entidadderivada and a reference to its text value.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artvalor of the ERP database.</summary>
    public partial class artvalor
    {
        public int id { get; set; }
        public int entidadderivada { get; set; }
        /// <summary>
        /// The reference runs both ways, since artvalortexto points back here through its own
        /// artvalor property.
        /// </summary>
        public virtual artvalortexto artvalortexto { get; set; }
    }
}
