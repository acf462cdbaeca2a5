namespace ERP.Entities.Results.Document;

/// <summary>A form-of-payment line (itfpago with its fpago) of a document, as the electronic-billing transforms read it (010).</summary>
public partial class ItFpagoForElectronicBillingResult
{
    /// <summary>fpago.tipo: the ERP.Constants.TipoFormaPago value (0 cash, 1 credit).</summary>
    public int tipo { get; set; }
    /// <summary>fpago.tipopago: the ERP.Constants.TipoPago value, when the form names one.</summary>
    public int? tipopago { get; set; }
    public decimal vrfpago { get; set; }
    public string nombrefpago { get; set; }
    public DateTime? FechaVen { get; set; }
    public int Plazo { get; set; }
}
