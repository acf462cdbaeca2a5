/*
 * Carries one row as plain settable properties: a long key, a name and a description, with no
 * logic.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimseguimiento of the ERP database.</summary>
    public partial class artgrupodimseguimiento
    {
        public long id { get; set; }
        public string descripcion { get; set; }
        public string nombre { get; set; }
    }
}
