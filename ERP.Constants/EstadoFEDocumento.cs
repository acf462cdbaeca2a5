namespace ERP.Constants;

public enum EstadoFEDocumento
{
    NoAplica = 0,
    Error = 1,
}
