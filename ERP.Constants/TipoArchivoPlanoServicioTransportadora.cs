namespace ERP.Constants;

/// <summary>Formato de archivo plano de cada transportadora.</summary>
public enum TipoArchivoPlanoServicioTransportadora
{
    CyrivikFormatoDetalleSaferbo = 0,
    CyrivikFormatoServientrega = 1,
    CyrivikFormatoTCC = 2,
    CyrivikFormatoDeprisa = 3,
    CyrivikFormatoAlDia = 4,
}
