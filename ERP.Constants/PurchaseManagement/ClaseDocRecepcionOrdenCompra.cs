namespace ERP.Constants.PurchaseManagement;

/// <summary>Clase de documento con que se recibe una orden de compra.</summary>
public enum ClaseDocRecepcionOrdenCompra
{
    CompraDirecta = 0,
}
