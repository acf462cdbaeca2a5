namespace ERP.Entities.Results;

public partial class DocumentoProcesoResult
{
    public string Balanceado { get; set; }
    public string Clasedoc { get; set; }
    public string Costeado { get; set; }
    public int DocumentoID { get; set; }
    public bool EstadoProceso { get; set; }
    public string Imputado { get; set; }
    public string Inventariado { get; set; }
    public string MensajeEstado { get; set; }
    public string PeriodoCerrado { get; set; }
    public object ProcessException { get; set; }
    public string ResultadoProceso { get; set; }
    public bool Seleccionado { get; set; }
    public string versionfila { get; set; }
}
