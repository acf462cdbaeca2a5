namespace ERP.Entities.Results;

public partial class DocumentoProcesoResult
{
    public string Balanceado { get; set; }
    public string Clasedoc { get; set; }
    public string ConfigProcesoDocumento { get; set; }
    public bool Costeado { get; set; }
    public int DocumentoID { get; set; }
    public bool EstadoProceso { get; set; }
    public bool Imputado { get; set; }
    public bool Inventariado { get; set; }
    public string MensajeEstado { get; set; }
    public bool PeriodoCerrado { get; set; }
    public string ProcessException { get; set; }
    public string ResultadoProceso { get; set; }
    public bool Seleccionado { get; set; }
    public string versionfila { get; set; }
}
