namespace ERP.Entities.Results.Document;

/// <summary>An entry of a document's electronic-billing state log (itestadofe): when, which state and its message.</summary>
public partial class ItEstadoFEResult
{
    public int id { get; set; }
    public DateTime fechahora { get; set; }
    public short estadofe { get; set; }
    public string observac { get; set; }
}
