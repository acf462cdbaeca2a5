namespace ERP.Constants;

/// <summary>Nivel de detalle de la factura de venta en las fórmulas de comisiones por recaudo.</summary>
public enum NivelDetalleFacturaVentaRecaudoComisiones
{
    DetalleAlItem = 0,
}
