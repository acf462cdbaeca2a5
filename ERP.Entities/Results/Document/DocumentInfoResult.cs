namespace ERP.Entities.Results.Document;

public partial class DocumentInfoResult
{
    public int ccostoID { get; set; }
}
