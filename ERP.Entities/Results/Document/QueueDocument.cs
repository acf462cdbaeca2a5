namespace ERP.Entities.Results.Document;

public partial class QueueDocument
{
    public string documento { get; set; }
    public bool documentoID { get; set; }
    public bool? estadofludoc { get; set; }
    public bool estadoproceso { get; set; }
    public bool estadoshistoricos { get; set; }
    public string numero { get; set; }
    public string tipo { get; set; }
    public string TipoDoc { get; set; }
    public string versionfila { get; set; }
}
