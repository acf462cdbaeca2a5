namespace ERP.Constants;

public static class SubClaseConceptoNomina
{
    public static readonly CodNom HED = new CodNom("HED", "Hed");
    public static readonly CodNom HEN = new CodNom("HEN", "Hen");
    public static readonly CodNom HERN = new CodNom("HERN", "Hern");
    public static readonly CodNom HEDDF = new CodNom("HEDDF", "Heddf");
    public static readonly CodNom HERDDF = new CodNom("HERDDF", "Herddf");
    public static readonly CodNom HENDF = new CodNom("HENDF", "Hendf");
    public static readonly CodNom HERNDF = new CodNom("HERNDF", "Herndf");
    public static readonly CodNom IncapacidadEnfermedadEmpresaBeneficio = new CodNom("IncapacidadEnfermedadEmpresaBeneficio", "Incapacidad enfermedad empresa beneficio");
    public static readonly CodNom IncapacidadEnfLicMPRem = new CodNom("IncapacidadEnfLicMPRem", "Incapacidad enf lic mprem");
    public static readonly CodNom LicYSuspNoRemuneradas = new CodNom("LicYSuspNoRemuneradas", "Lic ysusp no remuneradas");
    public static readonly CodNom RetencionEnLaFuente = new CodNom("RetencionEnLaFuente", "Retencion en la fuente");
}
