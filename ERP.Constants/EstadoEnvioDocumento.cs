namespace ERP.Constants;

public enum EstadoEnvioDocumento
{
    Error = 0,
}
