/*
 * Holds one bodega row keyed by the string codigo, with audit fields and a tercero navigation
 * bound to responsa.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table bodega of the ERP database.</summary>
    public partial class bodega
    {
        public string codigo { get; set; }
        public int? areadatosID { get; set; }
        public string creadopor { get; set; }
        public string dptoID { get; set; }
        public DateTime fcreo { get; set; }
        public DateTime fupdate { get; set; }
        public string modifipor { get; set; }
        public string nombre { get; set; }
        public string responsa { get; set; }
        /// <summary>
        /// Binds the tercero navigation to the responsa column instead of a tercero-named key, and
        /// nameof keeps the attribute in step if responsa is renamed.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey(nameof(responsa))]
        public virtual tercero tercero { get; set; }
    }
}
