/*
 * Row type for table infocontacto: one datocontacto string of an int tipo, with an esprincipal
 * flag. It optionally belongs to a dircontactbase through the nullable dircontactbaseID.
 */
using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table infocontacto of the ERP database.</summary>
    public partial class infocontacto
    {
        public long id { get; set; }
        public string datocontacto { get; set; }
        public string descripcion { get; set; }
        public long? dircontactbaseID { get; set; }
        public bool esprincipal { get; set; }
        /// <summary>
        /// tipo is a plain int with no enum here, so valid codes are not enforced.
        /// </summary>
        public int tipo { get; set; }
        public virtual dircontactbase dircontactbase { get; set; }
    }
}
