namespace ERP.Constants;

/// <summary>Estado de proceso de un documento o pedido.</summary>
public enum EstadoProceso
{
    PendienteValidacionYActualizacion = 0,
    Pendiente = 1,
    NoAplica = 2,
    Error = 3,
    PendienteProceso = 4,
    Procesado = 5,
    Aprobado = 6,
    Processed = 7,
}
