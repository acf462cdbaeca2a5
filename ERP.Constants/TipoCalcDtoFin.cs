namespace ERP.Constants;

public enum TipoCalcDtoFin
{
    Ninguno = 0,
    SubtotalFacturacion = 1,
    TotalFactura = 2,
    ValorTotalDoc = 3,
    ValorSubtotal = 4,
}
