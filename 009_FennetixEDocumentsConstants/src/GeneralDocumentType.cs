/*
 * Top-level split between invoicing, which is 0 and the default, and payroll, which is 1.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum GeneralDocumentType
    {
        EInvoice =0,
        EPayRoll =1

    } 
}
