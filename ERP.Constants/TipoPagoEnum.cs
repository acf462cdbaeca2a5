namespace ERP.Constants;

/// <summary>Tipo de pago de una forma de pago (fpago.tipopago): 2 cheque, 6 cheque posfechado, como trata 005 ReceiptDocument.</summary>
public enum TipoPagoEnum
{
    ChequePosfechado = 6,
    ChequeTransfer = 2,
}
