/*
 * Lists payroll-concept subclasses as shared CodNom fields, each pairing a code with a descriptive
 * label. The overtime and surcharge entries use short codes, while the rest reuse their member
 * name as the code.
 */
namespace ERP.Constants;

/// <summary>Subclases de concepto de nómina (conceptonomina.subclase).</summary>
public static class SubClaseConceptoNomina
{
    /// <summary>
    /// The short code comes first and the spelled-out overtime or surcharge description second.
    /// </summary>
    public static readonly CodNom HED = new CodNom("HED", "Hora extra diurna");
    public static readonly CodNom HEN = new CodNom("HEN", "Hora extra nocturna");
    public static readonly CodNom HERN = new CodNom("HERN", "Hora recargo nocturno");
    public static readonly CodNom HEDDF = new CodNom("HEDDF", "Hora extra diurna dominical y festivo");
    public static readonly CodNom HERDDF = new CodNom("HERDDF", "Hora recargo diurno dominical y festivo");
    public static readonly CodNom HENDF = new CodNom("HENDF", "Hora extra nocturna dominical y festivo");
    public static readonly CodNom HERNDF = new CodNom("HERNDF", "Hora recargo nocturno dominical y festivo");
    /// <summary>
    /// From here on the code is the full member name, so a lookup by code must match these long
    /// strings exactly.
    /// </summary>
    public static readonly CodNom IncapacidadEnfermedadEmpresaBeneficio = new CodNom("IncapacidadEnfermedadEmpresaBeneficio", "Incapacidad enfermedad empresa beneficio");
    public static readonly CodNom IncapacidadEnfLicMPRem = new CodNom("IncapacidadEnfLicMPRem", "Incapacidad enf lic mprem");
    public static readonly CodNom LicYSuspNoRemuneradas = new CodNom("LicYSuspNoRemuneradas", "Lic ysusp no remuneradas");
    public static readonly CodNom RetencionEnLaFuente = new CodNom("RetencionEnLaFuente", "Retencion en la fuente");
}
