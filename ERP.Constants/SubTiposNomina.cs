/*
 * Lists payroll document subtypes as shared CodNom fields pairing a code with a label; every code
 * but one repeats its member name.
 */
namespace ERP.Constants;

/// <summary>Subtipos de documento de nómina (tipodoc.subtipodoc). "CP" (consolidación de prestaciones) es el subtipo que consulta ImpuNomina.</summary>
public static class SubTiposNomina
{
    public static readonly CodNom LiquidacionFinal = new CodNom("LiquidacionFinal", "Liquidacion final");
    public static readonly CodNom LiquidacionPeriodica = new CodNom("LiquidacionPeriodica", "Liquidacion periodica");
    public static readonly CodNom LiquidacionPrimas = new CodNom("LiquidacionPrimas", "Liquidacion primas");
    public static readonly CodNom LiquidacionVacaciones = new CodNom("LiquidacionVacaciones", "Liquidacion vacaciones");
    public static readonly CodNom RetroactivoNomina = new CodNom("RetroactivoNomina", "Retroactivo nomina");
    /// <summary>
    /// Its code is the two-letter "CP", not the member name, so comparisons must use this field's
    /// code rather than the text ConsolidarPrestaciones.
    /// </summary>
    public static readonly CodNom ConsolidarPrestaciones = new CodNom("CP", "Consolidar prestaciones");
    /// <summary>
    /// The R and E variants differ only in their final letter, in both code and label.
    /// </summary>
    public static readonly CodNom NominaIndividualEActualizacionR = new CodNom("NominaIndividualEActualizacionR", "Nomina individual eactualizacion r");
    public static readonly CodNom NominaIndividualEActualizacionE = new CodNom("NominaIndividualEActualizacionE", "Nomina individual eactualizacion e");
}
