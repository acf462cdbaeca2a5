namespace ERP.Constants;

public enum EstadoEnvioDocumento
{
    Error = 0,
    /// <summary>The run sent its pending documents (or had none); the sends are recorded as enviodocumento rows.</summary>
    Enviado = 1,
}
