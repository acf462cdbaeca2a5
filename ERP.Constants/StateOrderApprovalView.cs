namespace ERP.Constants;

/// <summary>Vista de estado de la aprobación de pedidos.</summary>
public enum StateOrderApprovalView
{
    NINGUNO = 0,
    PENDIENTE = 1,
    APROBADO_COMERCIAL = 2,
}
