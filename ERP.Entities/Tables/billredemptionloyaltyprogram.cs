using System;
using System.Collections.Generic;

namespace ERP.Entities
{
    /// <summary>Table billredemptionloyaltyprogram of the ERP database.</summary>
    public partial class billredemptionloyaltyprogram
    {
        public int id { get; set; }
        public string BillingRedemptionLoyaltyProgramTypeOperation { get; set; }
    }
}
