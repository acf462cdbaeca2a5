namespace ERP.Entities.Results.Document;

/// <summary>
/// The account group (grupoctas) of a document line as the posting reads it: its class, accounts and
/// the income/return account pairs per VAT rate.
/// </summary>
public partial class GrupoCtasResult
{
    public string id { get; set; }
    public string nombre { get; set; }
    public string clase { get; set; }
    public string ccostoID { get; set; }
    public bool? inveperio { get; set; }
    public string datosextra { get; set; }
    public string ctainventID { get; set; }
    public string ctaipoconID { get; set; }
    public string ctacostovenID { get; set; }
    public string ctacostocomID { get; set; }
    public string ctadevcompID { get; set; }
    public string ctaproduprocesoID { get; set; }
    public string ctaingredevcompID { get; set; }
    public string ctagastodevcompID { get; set; }
    public string ctapasivoestimadorecepcionordencompraID { get; set; }
    public string CtaIngreVenExID { get; set; }
    public string CtaDevVenExID { get; set; }
    public List<CtaIngreDevResult> CtasIngreDevResults { get; set; } = new List<CtaIngreDevResult>();
}
