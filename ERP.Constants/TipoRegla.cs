namespace ERP.Constants;

public static class TipoRegla
{
    public static readonly CodNom Comision = new CodNom("Comision", "Comision");
}
