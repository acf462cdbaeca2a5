namespace ERP.Constants;

/// <summary>Tipo de pago de una forma de pago (fpago.tipopago): 2 cheque, 6 cheque posfechado, como trata 005 ReceiptDocument.</summary>
public static class FormaPagoTipo
{
    public const int PosfechadoRecibido = 6;
    public const int cheque = 2;
}
