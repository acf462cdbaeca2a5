/*
 * Result carrying a single ccostoID string.
 */
namespace ERP.Entities.Results.Document;

public partial class DocumentInfoResult
{
    public string ccostoID { get; set; }
}
