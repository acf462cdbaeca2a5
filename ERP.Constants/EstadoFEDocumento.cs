namespace ERP.Constants;

/// <summary>Estado de la factura electrónica de un documento WMS.</summary>
public enum EstadoFEDocumento
{
    NoAplica = 0,
    Error = 1,
}
