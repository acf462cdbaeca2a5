/*
 * Wraps a string-to-string dictionary of cash sale entries, which the constructor creates empty.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class PointSale
{
    public IDictionary<string, string> CashSaleInformations { get; set; }

    public PointSale()
    {
        CashSaleInformations = new Dictionary<string, string>();
    }
}
