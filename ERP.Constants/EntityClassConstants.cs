namespace ERP.Constants;

/// <summary>Nombre de la entidad (tabla) cuyos registros borrados se buscan en la sincronización POS.</summary>
public static class EntityClassConstants
{
    public const string Condicionpromo = "condicionpromo";
    public const string Limitepromo = "limitepromo";
    public const string Tercerobase = "tercerobase";
    public const string Cliente = "cliente";
    public const string Tergrupo = "tergrupo";
}
