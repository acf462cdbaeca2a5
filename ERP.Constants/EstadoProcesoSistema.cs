namespace ERP.Constants;

public enum EstadoProcesoSistema
{
    Procesando = 0,
    NoProcesado = 1,
    Procesado = 2,
    INICIAL = 3,
    ENESPERA = 4,
    ERROR = 5,
    Si = 6,
}
