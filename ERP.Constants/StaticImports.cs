namespace ERP.Constants;

// Clases que las partes importan con "using static" (o nombran con un alias) sin leer ningún miembro; existen
// para que esas directivas se resuelvan.

/// <summary>Importada con <c>using static</c> por 021 DTOSmo/JobDTO.cs, JobOfPRITELOR.cs y RecurringTemplateManagerViewModel.cs.</summary>
public static class EnumsERP
{
}

/// <summary>Importada con <c>using static</c> por 021 FACTUREDPROG/BillingRedemptionLoyaltyProgramManager*.cs.</summary>
public static class BillingRedemptionsLoyalyProgram
{
}

/// <summary>Importada con <c>using static</c> por 005 SalesDocument.cs.</summary>
public static class Productionconstants
{
}

/// <summary>Importada con <c>using static</c> por 021 FACTUREDPROG/BillingRedemptionLoyaltyProgramManager.Process.cs.</summary>
public static class Constants
{
}

/// <summary>Nombrada por un alias en 010 EDocuments/PayRollTransform.cs.</summary>
public static class ConceptoNominaBO
{
}

/// <summary>Nombrada por un alias en 010 EDocuments/PayRollTransform.cs.</summary>
public static class PeriodoNominaBO
{
}

/// <summary>Nombrada por un alias en 010 EDocuments/PayRollTransform.cs.</summary>
public static class TipoIdComercianteBO
{
}

/// <summary>Nombrada por un alias en 010 EDocuments/PayRollTransform.cs.</summary>
public static class TipoRegimenFiscalBO
{
}

/// <summary>Nombrada por un alias en 010 EDocuments/PayRollTransform.cs.</summary>
public static class TiposTercero
{
}
