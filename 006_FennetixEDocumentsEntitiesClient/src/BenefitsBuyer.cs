/*
 * Wraps a string-to-string dictionary of buyer benefit entries, which the constructor creates
 * empty.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class BenefitsBuyer
{
    public IDictionary<string, string> BuyerBenefitsInformations { get; set; }

    public BenefitsBuyer()
    {
        BuyerBenefitsInformations = new Dictionary<string, string>();
    }
}
