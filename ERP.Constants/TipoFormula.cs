namespace ERP.Constants;

/// <summary>Tipo de variable de fórmula (varformula.tipo).</summary>
public static class TipoFormula
{
    public static readonly CodNom Comisiones = new CodNom("Comisiones", "Comisiones");
}
