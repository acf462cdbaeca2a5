/*
 * Two tax regime code strings, "48" and "49", distinguished by VAT responsibility.
 */
namespace Fennetix.EDocuments.Constants.DianUbl;

public static class TaxRegimeCode
{
    public const string ResponsableIVA = "48";
    public const string No_ResponsableIVA = "49";
}
