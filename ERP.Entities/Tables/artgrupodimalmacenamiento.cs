/*
 * Holds a storage dimension group with a long id, a name and a description.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimalmacenamiento of the ERP database.</summary>
    public partial class artgrupodimalmacenamiento
    {
        public long id { get; set; }
        public string descripcion { get; set; }
        public string nombre { get; set; }
    }
}
