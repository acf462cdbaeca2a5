namespace ERP.Entities.Results.Document;

/// <summary>
/// One income/sales-return account pair of an account group (GrupoCtasResult.CtasIngreDevResults),
/// for one VAT rate (TarIvaID null: the group's pair for any rate).
/// </summary>
public partial class CtaIngreDevResult
{
    public int Id { get; set; }
    public string GrupoCtasID { get; set; }
    public string TarIvaID { get; set; }
    public string CtaIngreID { get; set; }
    public string CtaDevVenID { get; set; }
}
