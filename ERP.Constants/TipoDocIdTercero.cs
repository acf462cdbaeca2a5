namespace ERP.Constants;

/// <summary>Tipo de documento de identificación para la factura electrónica (código DIAN).</summary>
public enum TipoDocIdTercero
{
    NIT = 31,
}
