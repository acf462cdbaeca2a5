namespace ERP.Constants;

public enum TipoCostoCompra
{
    CXA = 0,
    Neto = 1,
    Promedio = 2,
}
