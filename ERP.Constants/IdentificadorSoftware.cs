namespace ERP.Constants;

/// <summary>Identificación del software ante el proveedor de facturación electrónica.</summary>
public static class IdentificadorSoftware
{
    public const string ModuleName = "ModuleName";
}
