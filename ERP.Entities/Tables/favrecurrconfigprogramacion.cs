using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>
    /// Table favrecurrconfigprogramacion of the ERP database: a recurring-billing configuration (the customer, the
    /// template whose details are billed, the payment condition, the withholdings and the split among customers)
    /// from which the dated schedules (favrecurrprogramacion) are billed.
    /// </summary>
    public partial class favrecurrconfigprogramacion
    {
        public int id { get; set; }
        public string clienteID { get; set; }
        public int favrecurrplantillaID { get; set; }
        public string condipagoID { get; set; }
        /// <summary>JSON list of FavRecurrClienteDistribFactu (customer and share); empty: all to clienteID.</summary>
        public string distribfact { get; set; }
        public int? fideprogramaID { get; set; }
        public string observac { get; set; }
        public string tareteID { get; set; }
        public string taricaID { get; set; }
        public string tarivaID { get; set; }
        public string taretecreeID { get; set; }
        public bool activo { get; set; }

        public virtual favrecurrplantilla favrecurrplantilla { get; set; }
        public virtual ICollection<favrecurrprogramacion> favrecurrprogramacions { get; set; } = new List<favrecurrprogramacion>();
    }
}
