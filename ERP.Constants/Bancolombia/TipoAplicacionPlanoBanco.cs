namespace ERP.Constants.Bancolombia;

public static class TipoAplicacionPlanoBanco
{
    public static readonly CodNom Inmediato = new CodNom("Inmediato", "Inmediato");
}
