namespace ERP.Constants;

public enum EstadoDocControl
{
    Aprobado = 0,
}
