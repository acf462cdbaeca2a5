namespace Fennetix.EDocuments.Constants.DianPayRoll
{
    /// <summary>
    /// Table 24. Plazo de pago
    /// </summary>
    public enum PayRollTermOfPayment
    {
        /// <summary>
        /// Cash payment is the only term defined.
        /// </summary>
        CashPayment = 1
    }
}
