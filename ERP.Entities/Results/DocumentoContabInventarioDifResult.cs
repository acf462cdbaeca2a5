namespace ERP.Entities.Results;

/// <summary>
/// A document whose inventory and accounting totals differ (procedure
/// GetDocumentsWithDiferencesBetweenInventoredAndAccountingSummarizedResults): its id, type, number and the
/// fields that differ.
/// </summary>
public partial class DocumentoContabInventarioDifResult
{
    public int DocumentoID { get; set; }
    public string Tipo { get; set; }
    public string Numero { get; set; }
    public string Campos { get; set; }
}
