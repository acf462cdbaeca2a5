/*
 * Lists payroll-concept types as shared CodNom fields whose codes are the digits 1 to 6 rather
 * than the member names.
 */
namespace ERP.Constants;

/// <summary>Tipos de concepto de nómina (conceptonomina.tipo). El orden es el de DocNominaViewModel.OrdenTipoConceptoNumerico.</summary>
public static class TiposConceptoNomina
{
    /// <summary>
    /// The codes are strings, so "1" to "6" sort in the right order as text only while every code
    /// stays a single digit.
    /// </summary>
    public static readonly CodNom Devengado = new CodNom("1", "Devengado");
    public static readonly CodNom Deducido = new CodNom("2", "Deducido");
    public static readonly CodNom SeguridadSocial = new CodNom("3", "Seguridad social");
    public static readonly CodNom ApropiacionPrestacional = new CodNom("4", "Apropiacion prestacional");
    public static readonly CodNom ApropiacionParafiscal = new CodNom("5", "Apropiacion parafiscal");
    public static readonly CodNom BeneficioNoBaseSalarial = new CodNom("6", "Beneficio no base salarial");
}
