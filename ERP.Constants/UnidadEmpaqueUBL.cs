namespace ERP.Constants;

/// <summary>Unidad de medida de la factura electrónica (código de la lista de unidades DIAN UBL 2.1).</summary>
public enum UnidadEmpaqueUBL
{
    UNIDAD = 94,
}
