namespace ERP.Constants;

public enum TipoServicioTransporte
{
    Mensajeria = 0,
    Paqueteo = 1,
    Valores = 2,
}
