namespace ERP.Constants.Bancolombia;

/// <summary>Aplicación del archivo plano Bancolombia (1 carácter).</summary>
public static class TipoAplicacionPlanoBanco
{
    public static readonly CodNom Inmediato = new CodNom("I", "Inmediato");
}
