namespace ERP.Entities.Results.Document;

/// <summary>
/// A scheduled task (proceso) in the queue (read by ProcesoRepositoryEF.GetQueueTasksSchedulerResults): id, parent, state,
/// JSON parameters and row version, with what the task manager fills in (type, label, state name, the
/// document configuration read from the parameters, new state and result after running).
/// </summary>
public partial class ProcesoResult
{
    public int id { get; set; }
    public int? idpadre { get; set; }
    public int estado { get; set; }
    public string estadonom { get; set; }
    public int estadonuevo { get; set; }
    public string parametros { get; set; }
    public string resultado { get; set; }
    public string resultadonuevo { get; set; }
    public string tarea { get; set; }
    public int tipo { get; set; }
    public byte[] versionfila { get; set; }
    /// <summary>The task's ConfiguracionProcesoDocumentoBase (ERP.Core) when it processes a document.</summary>
    public object ConfigProcesoDocumento { get; set; }
}
