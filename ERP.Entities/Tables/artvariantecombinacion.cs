/*
 * Holds one artvariantecombinacion row that sets a valorID for an atributoID on an
 * articulobasevarianteID, plus an optional codigo_externo string.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artvariantecombinacion of the ERP database.</summary>
    public partial class artvariantecombinacion
    {
        public int id { get; set; }
        /// <summary>
        /// long, matching the long? articulobaseID used in artspromo and condicionpromo.
        /// </summary>
        public long articulobasevarianteID { get; set; }
        public int atributoID { get; set; }
        public string codigo_externo { get; set; }
        public int valorID { get; set; }
        public virtual artatributo artatributo { get; set; }
        public virtual articulobase articulobase { get; set; }
        public virtual artvalor artvalor { get; set; }
    }
}
