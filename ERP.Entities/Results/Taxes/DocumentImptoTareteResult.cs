namespace ERP.Entities.Results.Taxes;

/// <summary>
/// A document's withholding and tax rates with their amounts, as the posting (ImpuFaventa, ImpuFacompra)
/// reads them: one per document header (DocumentContabResult.ImptoTarResult) and one per withholding row
/// (DocumentContabResult.ItImptoReteResults). Percentages are nullable (a rate may be missing).
/// </summary>
public partial class DocumentImptoTareteResult
{
    public string TareteCuentaID { get; set; }
    public string TareteCuentaInversaID { get; set; }
    public string TareteID { get; set; }
    public decimal? TaretePorcent { get; set; }
    public decimal TareteVrBaseImponible { get; set; }
    public decimal VrRetef { get; set; }

    public string TareteCreeID { get; set; }
    public decimal? TareteCreePorcent { get; set; }
    public string TareteCREEcuentaID { get; set; }
    public decimal VrReteCree { get; set; }

    public string Tarete_IvaID { get; set; }
    public decimal? TareteIVAporcen { get; set; }
    public string TareteIVACuentaID { get; set; }
    public decimal VrReteI { get; set; }
    public decimal VrIva { get; set; }

    public string TaricaID { get; set; }
    public decimal? TaricaPorcen { get; set; }
    public string TaricaCuentaID { get; set; }
    public string TaricaDetalle { get; set; }
    public decimal VrReteIc { get; set; }

    public string TarBombID { get; set; }
    public decimal? TarBombPorcen { get; set; }
    public string TarbombCuentaID { get; set; }
    public decimal VrBomberil { get; set; }

    public decimal VrImpBolsa { get; set; }
}
