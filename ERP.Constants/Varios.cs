/*
 * Holds miscellaneous formula codes as code-name pairs; each code is the same text as its field
 * name.
 */
namespace ERP.Constants;

/// <summary>Códigos de fórmula varios (formula.codigo).</summary>
public static class Varios
{
    public static readonly CodNom FormulaVacacionesPorDefecto = new CodNom("FormulaVacacionesPorDefecto", "Formula vacaciones por defecto");
    public static readonly CodNom SMLV = new CodNom("SMLV", "Smlv");
}
