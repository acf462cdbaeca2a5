namespace ERP.Entities.DTO.Document;

/// <summary>
/// A document being posted: the (tracked) document, its document class and the automatic ledger lines
/// the posting collects before they are added to the document.
/// </summary>
public partial class DocumentoDTO
{
    public string clasedoc { get; set; }
    public documento documento { get; set; }
    public List<itcontab> itcontabsauto { get; set; } = new List<itcontab>();
}
