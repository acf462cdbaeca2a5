namespace ERP.Constants;

public enum TiposClasesDocInvoice
{
    FACTURA_VENTA = 0,
    DEVOLUCION_VENTA = 1,
    NOTA_DEBITO_VENTA = 2,
    FACTURA_POS = 3,
    DEVOLUCION_POS = 4,
    COMPRAS = 5,
    DEVOLUCION_COMPRAS = 6,
}
