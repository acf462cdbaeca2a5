namespace ERP.Constants;

public enum TipoFormaPago
{
    Credito = 0,
    Efectivo = 1,
}
