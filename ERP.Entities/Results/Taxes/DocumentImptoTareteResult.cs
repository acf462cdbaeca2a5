namespace ERP.Entities.Results.Taxes;

public partial class DocumentImptoTareteResult
{
    public int TareteCuentaID { get; set; }
    public int TareteCuentaInversaID { get; set; }
    public string TareteID { get; set; }
    public string TaretePorcent { get; set; }
    public string TareteVrBaseImponible { get; set; }
    public decimal VrRetef { get; set; }
}
