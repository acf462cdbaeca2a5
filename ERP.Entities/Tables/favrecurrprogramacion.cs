using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>
    /// Table favrecurrprogramacion of the ERP database: one billing date of a recurring-billing configuration and
    /// its state (ERP.Constants.RecurringBilling.RecurrBillingScheduleState: TODO until its invoice is generated).
    /// </summary>
    public partial class favrecurrprogramacion
    {
        public int id { get; set; }
        public int favrecurrconfigprogramacionID { get; set; }
        public DateTime fechaprogramacion { get; set; }
        public int estado { get; set; }

        public virtual favrecurrconfigprogramacion favrecurrconfigprogramacion { get; set; }
    }
}
