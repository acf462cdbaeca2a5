namespace ERP.Entities.Results.Document;

public partial class ProcesoResult
{
    public object ConfigProcesoDocumento { get; set; }
    public string estado { get; set; }
    public string estadonom { get; set; }
    public bool estadonuevo { get; set; }
    public bool id { get; set; }
    public string idpadre { get; set; }
    public bool parametros { get; set; }
    public string resultado { get; set; }
    public string resultadonuevo { get; set; }
    public string tarea { get; set; }
    public int tipo { get; set; }
    public string versionfila { get; set; }
}
