namespace ERP.Constants;

/// <summary>Estado del procesamiento de un documento (documento.estadoproceso, proceso.estado). 3 = error y 4 = procesando, como escribe ProcessTaskManagerExecute.</summary>
public enum EstadoProcesoSistema
{
    INICIAL = 0,
    ENESPERA = 1,
    Procesado = 2,
    ERROR = 3,
    Procesando = 4,
    NoProcesado = 5,
    Si = 2,
}
