namespace ERP.Constants.RecurringBilling;

public enum RecurrBillingManagerTypeOperation
{
    PreInvoiceAsSent = 0,
    Bill = 1,
    DisapproveDoc = 2,
    MovingToPreInvoice = 3,
}
