/*
 * Result for a document under check, with state text, a message, flags, and its lines in Itarts,
 * which starts as an empty list.
 */
namespace ERP.Entities.Results;

public partial class DocumentVerifierResult
{
    public string bodegaOrigenID { get; set; }
    public string clasedoc { get; set; }
    public string estado { get; set; }
    public DateTime fecha { get; set; }
    public int id { get; set; }
    public List<DocumentVerifierItartResult> Itarts { get; set; } = new List<DocumentVerifierItartResult>();
    public string MensajeEstado { get; set; }
    public bool modifidenegada { get; set; }
    public string numero { get; set; }
    public string numexterno { get; set; }
    public string observacanulacion { get; set; }
    public bool sel { get; set; }
    public string tipo { get; set; }
    /// <summary>
    /// versionfila is a byte[], so comparing two values with == compares references, not contents.
    /// </summary>
    public byte[] versionfila { get; set; }
}
