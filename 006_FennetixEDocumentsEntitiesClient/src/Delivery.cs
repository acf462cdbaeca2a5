/*
 * Delivery address, contact, optional date and carrier details for a document. BaseDocument
 * creates one by default, but its DeliveryCompany starts null.
 */
namespace Fennetix.EDocuments.Entities.Client;

public class Delivery
{
    public string AddressLine { get; set; }
    public string CountryCode { get; set; }
    public string CountryName { get; set; }
    /// <summary>
    /// Typed as object, so any value can be assigned here, unlike the string code and name fields
    /// around it.
    /// </summary>
    public object SubdivisionCode { get; set; }
    public object SubdivisionName { get; set; }
    public string CityCode { get; set; }
    public string CityName { get; set; }
    public string PostalCode { get; set; }
    public string ContactPerson { get; set; }
    public DateTime? DeliveryDate { get; set; }
    public DeliveryCompany DeliveryCompany { get; set; }
}
