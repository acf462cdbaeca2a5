namespace ERP.Constants;

/// <summary>Tipo de referencia de un ítem importado (ItartPedidoVentaResult.TipoReferencia).</summary>
public static class TiposReferenciaImportacion
{
    public static readonly (string codigo, string nombre) VentaPrograma = ("VentaPrograma", "Venta programa");
}
