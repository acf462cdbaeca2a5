/*
 * Payment form with explicit values: Cash is 1 and Credit is 2.
 */
namespace Fennetix.EDocuments.Constants
{
    public enum PaymentType
    {
        Cash = 1,
        Credit = 2
        
    }
}
