namespace ERP.Constants;

/// <summary>Estado de la factura electrónica (documento.estadofe).</summary>
public enum EstadoDocumentoFE
{
    Cargado_Exitoso = 0,
    EnProceso = 1,
    AceptadoPD = 2,
    VENCIDOPD = 3,
}
