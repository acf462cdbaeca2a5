/*
 * Lists the rounding formulas as shared read-only CodNom fields, each pairing the member name as
 * code with a spaced label.
 */
namespace ERP.Constants;

/// <summary>Fórmulas de redondeo (modelo de precios, empresa).</summary>
public static class FormulasRedondeo
{
    public static readonly CodNom Redondear = new CodNom("Redondear", "Redondear");
    public static readonly CodNom Redondear_mas = new CodNom("Redondear_mas", "Redondear mas");
    public static readonly CodNom Redondear_menos = new CodNom("Redondear_menos", "Redondear menos");
    public static readonly CodNom Redondmult = new CodNom("Redondmult", "Redondmult");
    public static readonly CodNom Redondmult_mas = new CodNom("Redondmult_mas", "Redondmult mas");
    public static readonly CodNom Redondmult_menos = new CodNom("Redondmult_menos", "Redondmult menos");
    /// <summary>
    /// Unlike the six Redondear and Redondmult variants above, this entry names no rounding rule of
    /// its own.
    /// </summary>
    public static readonly CodNom HeredadoDeEmpresa = new CodNom("HeredadoDeEmpresa", "Heredado de empresa");
}
