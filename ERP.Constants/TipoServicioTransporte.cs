namespace ERP.Constants;

/// <summary>Tipo de servicio de transporte.</summary>
public enum TipoServicioTransporte
{
    Mensajeria = 0,
    Paqueteo = 1,
    Valores = 2,
}
