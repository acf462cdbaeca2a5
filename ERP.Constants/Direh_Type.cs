namespace ERP.Constants;

/// <summary>Tipo de ubicación logística en Dynamics AX: IsPostalAddress 1 = dirección postal.</summary>
public enum Direh_Type
{
    DIRECCION = 1,
}
