namespace ERP.Entities.Enums;

/// <summary>
/// Processing state of a document or a line (documento.estadoproceso, itart.estadoproceso, stored
/// as short). Same values as ERP.Constants.EstadoProcesoSistema, which the callers use to name the
/// state they read: 0 not yet processed, 2 processed.
/// </summary>
public enum ProcessingStatus : short
{
    SinProcesar = 0,
    Procesado = 2,
}
