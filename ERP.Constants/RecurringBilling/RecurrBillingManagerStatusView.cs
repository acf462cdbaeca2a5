/*
 * Members carry explicit numbers 0 to 6, so reordering them leaves each integer value unchanged.
 */
namespace ERP.Constants.RecurringBilling;

/// <summary>Vista de la facturación recurrente.</summary>
public enum RecurrBillingManagerStatusView
{
    Facturas = 0,
    PreFacturasAprobadas = 1,
    PreFacturasDesaprobadas = 2,
    Programadas = 3,
    Desaprobadas = 4,
    Creadas = 5,
    Enviadas = 6,
}
