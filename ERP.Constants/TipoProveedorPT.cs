namespace ERP.Constants;

/// <summary>Proveedor tecnológico de facturación electrónica.</summary>
public enum TipoProveedorPT
{
    EDocuments = 0,
    OBVIFEN = 1,
    OBLELOR = 2,
    EDOCUMENTS = 3,
}
