/*
 * Identifies the carrier party for a delivery: an int identification number with its type and DV,
 * name, address codes and tax attributes.
 */
using Fennetix.EDocuments.Constants;

namespace Fennetix.EDocuments.Entities.Client;

public class DeliveryCompany
{
    /// <summary>
    /// An int, so it holds values only up to 2147483647.
    /// </summary>
    public int IdentificationNumber { get; set; }
    public IdentificationType IdentificationType { get; set; }
    public int Dv { get; set; }
    public string PartyName { get; set; }
    public string AddressLine { get; set; }
    public string CountryCode { get; set; }
    public string CityCode { get; set; }
    public string PostalCode { get; set; }
    public string TaxLevelCodeListName { get; set; }
    public string TaxTributeCode { get; set; }
    public string TaxTributeName { get; set; }
    public string FiscalResponsability { get; set; }
}
