namespace ERP.Constants.RecurringBilling;

public enum RecurrBillingScheduleState
{
    TODO = 0,
    Generada = 1,
    Montada = 2,
    Cancelada = 3,
    Suspendida = 4,
}
