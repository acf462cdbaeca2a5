namespace ERP.Constants;

/// <summary>Clases de documento que se facturan electrónicamente (tipodoc.clasedoc).</summary>
public static class TiposClasesDocInvoice
{
    public const string FACTURA_VENTA = "FACTURA_VENTA";
    public const string DEVOLUCION_VENTA = "DEVOLUCION_VENTA";
    public const string NOTA_DEBITO_VENTA = "NOTA_DEBITO_VENTA";
    public const string FACTURA_POS = "FACTURA_POS";
    public const string DEVOLUCION_POS = "DEVOLUCION_POS";
    public const string COMPRAS = "COMPRAS";
    public const string DEVOLUCION_COMPRAS = "DEVOLUCION_COMPRAS";
}
