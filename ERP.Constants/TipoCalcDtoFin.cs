namespace ERP.Constants;

/// <summary>Base del descuento financiero (empresa.tipocalcdtofin): 0 ninguno, 1 subtotal, 2 total.</summary>
public enum TipoCalcDtoFin
{
    Ninguno = 0,
    SubtotalFacturacion = 1,
    TotalFactura = 2,
    ValorSubtotal = 1,
    ValorTotalDoc = 2,
}
