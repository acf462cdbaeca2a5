namespace ERP.Constants;

public static class TipoFormula
{
    public static readonly CodNom Comisiones = new CodNom("Comisiones", "Comisiones");
}
