namespace ERP.Constants;

/// <summary>Tipo de pago de una forma de pago (itfpago.tipopago): 2 cheque recibido y 6 cheque posfechado (por abonarse), como trata 005 ReceiptDocument.</summary>
public enum TipoPago
{
    Efectivo = 1,
    ChequeRecibido = 2,
    TransferenciaBancaria = 3,
    TarjetaCredito = 4,
    TarjetaDebito = 5,
    ChequesAbonarse = 6,
}
