namespace ERP.Constants;

/// <summary>Clases de documento (tipodoc.clasedoc) que se envían como factura electrónica; los mismos códigos que ClasesComprobante.</summary>
public static class TiposClasesDocInvoice
{
    public const string FACTURA_VENTA = "FV";
    public const string DEVOLUCION_VENTA = "DV";
    public const string NOTA_DEBITO_VENTA = "ND";
    public const string FACTURA_POS = "FP";
    public const string DEVOLUCION_POS = "DP";
    public const string COMPRAS = "FC";
    public const string DEVOLUCION_COMPRAS = "DevolucionEnCompra";
}
