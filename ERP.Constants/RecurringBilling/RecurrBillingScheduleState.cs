namespace ERP.Constants.RecurringBilling;

/// <summary>Estado de una programación de facturación recurrente (favrecurrprogramacion.estado).</summary>
public enum RecurrBillingScheduleState
{
    TODO = 0,
    Generada = 1,
    Montada = 2,
    Cancelada = 3,
    Suspendida = 4,
}
