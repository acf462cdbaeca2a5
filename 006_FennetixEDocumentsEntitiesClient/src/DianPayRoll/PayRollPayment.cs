using Fennetix.EDocuments.Constants.DianPayRoll;

namespace Fennetix.EDocuments.Entities.Client.DianPayRoll;
/// <summary>
/// Pago
/// PayRollPayment
/// </summary>
public class PayRollPayment
{
    /// <summary>
    /// Nota DIAN: Indica si el pago es efectivo Ej. 10 En efectivo, Otro Ej. 42 Consignación bancaria.
    /// ---MetodoPago---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: No tiene
    /// </summary>
    public PayRollTermOfPayment TermOfPayment { get; set; }
    /// <summary>
    /// Nota DIAN: Identifica la forma de pago. Ej 1. Instrumento no definido
    /// ---MetodoDomiFactura---
    /// Tipo:(s) - Longitud Mínima: 2 - Longitud Máxima: 3
    /// </summary>
    public PayRollPaymentMethod Method { get; set; }
    /// <summary>
    /// Nota DIAN: Entidad bancaria
    /// ---BancoDomiFactura---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: 50
    /// </summary>
    public string? BankName { get; set; }
    /// <summary>
    /// Nota DIAN: Tipo de cuenta bancaria
    /// ---TipoCtaDomi---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: 50
    /// </summary>
    public string? BankAccountType { get; set; }
    /// <summary>
    /// Nota DIAN: Número de cuenta  bancaria
    /// ---NumeroCtaDomi---
    /// Tipo:(s) - Longitud Mínima: 1 - Longitud Máxima: 50
    /// </summary>
    public string? BankAccountNumber { get; set; }
}
