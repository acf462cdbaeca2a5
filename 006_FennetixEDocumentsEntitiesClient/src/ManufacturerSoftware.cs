/*
 * Wraps a string-to-string dictionary of software manufacturer entries, which the constructor
 * creates empty.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class ManufacturerSoftware
{
    public IDictionary<string, string> SoftwareManufacturerInformations { get; set; }

    public ManufacturerSoftware()
    {
        SoftwareManufacturerInformations = new Dictionary<string, string>();
    }
}
