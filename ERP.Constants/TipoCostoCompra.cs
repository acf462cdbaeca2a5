namespace ERP.Constants;

/// <summary>Qué costo de compra se lee (InventoryUtility.GetUltcostcompra).</summary>
public enum TipoCostoCompra
{
    CXA = 0,
    Neto = 1,
    Promedio = 2,
}
