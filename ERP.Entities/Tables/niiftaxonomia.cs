/*
 * Maps one row of the niiftaxonomia table: an id, a required taxocomponenteID and a virtual
 * niiftaxocomponente reference.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table niiftaxonomia of the ERP database.</summary>
    public partial class niiftaxonomia
    {
        public int id { get; set; }
        public int taxocomponenteID { get; set; }
        public virtual niiftaxocomponente niiftaxocomponente { get; set; }
    }
}
