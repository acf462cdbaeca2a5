namespace ERP.Entities.Results.Document;

/// <summary>
/// A document waiting in the process queue: its id, number, type and workflow states, the document
/// itself (with its lines) and its document type. estadoshistoricos lists the document's former states.
/// </summary>
public partial class QueueDocument
{
    public int documentoID { get; set; }
    public documento documento { get; set; }
    public tipodoc TipoDoc { get; set; }
    public string tipo { get; set; }
    public string numero { get; set; }
    public string estadofludoc { get; set; }
    public int estadoproceso { get; set; }
    public string estadoshistoricos { get; set; }
    public byte[] versionfila { get; set; }
}
