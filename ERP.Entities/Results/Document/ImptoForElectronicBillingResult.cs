namespace ERP.Entities.Results.Document;

/// <summary>A document's tax and withholding totals with the withholding rates, as the electronic-billing transforms read them (010).</summary>
public partial class ImptoForElectronicBillingResult
{
    public decimal VrIva { get; set; }
    public decimal VrIco { get; set; }
    public decimal VrReteI { get; set; }
    public decimal VrReteIc { get; set; }
    public decimal VrRetef { get; set; }
    public decimal VrBomberil { get; set; }
    public decimal VrImpBolsa { get; set; }
    public decimal TareteIVAporcen { get; set; }
    public decimal TaretePorcent { get; set; }
    public decimal TaricaPorcent { get; set; }
}
