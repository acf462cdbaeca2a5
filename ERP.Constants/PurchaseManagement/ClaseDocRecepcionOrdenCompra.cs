namespace ERP.Constants.PurchaseManagement;

public enum ClaseDocRecepcionOrdenCompra
{
    CompraDirecta = 0,
}
