namespace ERP.Constants;

public enum EstadoDocumentoProceso
{
    Cerrado = 0,
}
