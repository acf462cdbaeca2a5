using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table billredemptionloyaltyprogram of the ERP database.</summary>
    public partial class billredemptionloyaltyprogram
    {
        public int id { get; set; }
        public string BillingRedemptionLoyaltyProgramTypeOperation { get; set; }
        /// <summary>The filters of each billing view of this operation, as JSON (read by 021's BillingRedemptionLoyaltyProgramFilters).</summary>
        public string filtros { get; set; }
    }
}
