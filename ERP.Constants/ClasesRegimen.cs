/*
 * Two tax-regime values, each a CodNom whose stored code equals its display name.
 */
namespace ERP.Constants;

/// <summary>Régimen tributario (empresa.regimen).</summary>
public static class ClasesRegimen
{
    public static readonly CodNom Simplificado = new CodNom("Simplificado", "Simplificado");
    public static readonly CodNom Comun = new CodNom("Comun", "Comun");
}
