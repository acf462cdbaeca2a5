namespace ERP.Constants;

/// <summary>Tipo de pago de una forma de pago (itfpago.tipopago).</summary>
public enum TipoPago
{
    Efectivo = 0,
    ChequesAbonarse = 1,
    ChequeRecibido = 2,
    TransferenciaBancaria = 3,
    TarjetaCredito = 4,
    TarjetaDebito = 5,
}
