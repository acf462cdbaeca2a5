namespace ERP.Constants;

/// <summary>Tipo de forma de pago (fpago.tipo).</summary>
public enum TipoFormaPago
{
    Credito = 1,
    Efectivo = 0,
}
