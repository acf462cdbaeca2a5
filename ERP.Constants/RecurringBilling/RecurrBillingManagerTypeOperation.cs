namespace ERP.Constants.RecurringBilling;

/// <summary>Operación de la facturación recurrente.</summary>
public enum RecurrBillingManagerTypeOperation
{
    PreInvoiceAsSent = 0,
    Bill = 1,
    DisapproveDoc = 2,
    MovingToPreInvoice = 3,
}
