namespace ERP.Constants;

public enum TipoArchivoPlanoServicioTransportadora
{
    CyrivikFormatoDetalleSaferbo = 0,
    CyrivikFormatoServientrega = 1,
    CyrivikFormatoTCC = 2,
    CyrivikFormatoDeprisa = 3,
    CyrivikFormatoAlDia = 4,
}
