namespace ERP.Constants;

public enum TipoPagoEnum
{
    ChequePosfechado = 0,
    ChequeTransfer = 1,
}
