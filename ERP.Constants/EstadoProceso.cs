namespace ERP.Constants;

/// <summary>Estado de proceso de un documento o ítem (estadoproceso): los mismos números que EstadoProcesoSistema (0 inicial, 1 en espera, 2 procesado, 3 error).</summary>
public enum EstadoProceso
{
    Pendiente = 0,
    PendienteProceso = 1,
    Procesado = 2,
    Error = 3,
    Processed = 2,
    NoAplica = 6,
    PendienteValidacionYActualizacion = 7,
    Aprobado = 8,
}
