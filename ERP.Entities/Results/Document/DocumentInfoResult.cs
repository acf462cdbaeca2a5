namespace ERP.Entities.Results.Document;

public partial class DocumentInfoResult
{
    public string CcostoID { get; set; }
    public int ccostoID { get; set; }
    public string ClaseDoc { get; set; }
    public int Id { get; set; }
    public bool imputado { get; set; }
    public string Numero { get; set; }
    public string Observac { get; set; }
    public string Tercero1PadreID { get; set; }
    public string TerceroID1 { get; set; }
    public string Tipo { get; set; }
    public string TipodocCcostoID { get; set; }
}
