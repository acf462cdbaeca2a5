namespace ERP.Constants;

/// <summary>
/// Imported with <c>using static</c> by the parts next to ERP.Core's DatosExtraHelper. Adding an
/// object to a datosextra JSON list is DatosExtraHelper.AddObjectToCollection (one copy: a second
/// one here made those callers ambiguous).
/// </summary>
public static class ConstantsEnums
{
    /// <summary>
    /// Text of an enum value (ConstantsHelper.GetDescription), callable by its simple name under
    /// <c>using static ERP.Constants.ConstantsEnums</c> (an extension method is not).
    /// </summary>
    public static string GetDescription(Enum value) => ConstantsHelper.GetDescription(value);
}
