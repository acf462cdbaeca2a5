/*
 * Holds one row binding an articulobasemaestroID to an atributoID and a valorID, with navigations
 * for the atributo and the valor.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artvaloratributoarticulomaestro of the ERP database.</summary>
    public partial class artvaloratributoarticulomaestro
    {
        public int id { get; set; }
        public int articulobasemaestroID { get; set; }
        public int atributoID { get; set; }
        public int valorID { get; set; }
        public virtual artatributo artatributo { get; set; }
        public virtual artvalor artvalor { get; set; }
    }
}
