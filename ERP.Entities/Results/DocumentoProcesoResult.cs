using ERP.Constants;

namespace ERP.Entities.Results;

/// <summary>
/// A document in the process audit (procedure GetDocumentsProcessResults): its class, its process state,
/// whether it is inventoried, posted, costed and balanced, whether its period is closed, and the outcome
/// of processing it here (message, result, exception).
/// </summary>
public partial class DocumentoProcesoResult
{
    public int DocumentoID { get; set; }
    public string Clasedoc { get; set; }
    public EstadoProcesoSistema EstadoProceso { get; set; }
    public bool Inventariado { get; set; }
    public bool Imputado { get; set; }
    public bool? Costeado { get; set; }
    public int Balanceado { get; set; }
    public bool PeriodoCerrado { get; set; }
    public byte[] versionfila { get; set; }
    public string MensajeEstado { get; set; }
    public string ResultadoProceso { get; set; }
    public Exception ProcessException { get; set; }
    public bool Seleccionado { get; set; }
}
