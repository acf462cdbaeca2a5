namespace ERP.Constants;

/// <summary>Vista de la facturación de redenciones de puntos.</summary>
public enum PointsRedemptionBillingStatusView
{
    Pendiente = 0,
}
