/*
 * Holds one line of an article dimension group's setup: dimensionid, numerolinea and activo, plus
 * the purchase and sale price flags. It is tied to its group by grupodimarticuloID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table artgrupodimarticuloconfig of the ERP database.</summary>
    public partial class artgrupodimarticuloconfig
    {
        public long id { get; set; }
        public bool activo { get; set; }
        public int dimensionid { get; set; }
        public long grupodimarticuloID { get; set; }
        public int numerolinea { get; set; }
        public bool preciocompra { get; set; }
        public bool precioventa { get; set; }
    }
}
