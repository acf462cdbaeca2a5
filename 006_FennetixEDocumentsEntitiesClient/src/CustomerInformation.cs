/*
 * Describes the buyer party of a document: identification type, number and DV, legal and trading
 * names, location codes and names, contact data, and tax attributes. Each JsonProperty attribute
 * repeats its property name, except on Dv, which maps to the key DV. Properties without the
 * attribute serialize under their own names by Newtonsoft's default.
 */
using Fennetix.EDocuments.Constants;
using Fennetix.EDocuments.Constants.DianUbl;
using Newtonsoft.Json;

namespace Fennetix.EDocuments.Entities.Client;

public class CustomerInformation
{
    [JsonProperty("IdentificationType")]
    public IdentificationType IdentificationType { get; set; }

    [JsonProperty("Identification")]
    public string Identification { get; set; }

    /// <summary>
    /// Held as int, so a DV missing from the JSON leaves 0 rather than null.
    /// </summary>
    [JsonProperty("DV")]
    public int Dv { get; set; }

    [JsonProperty("RegistrationName")]
    public string RegistrationName { get; set; }

    [JsonProperty("TradingName")]
    public string TradingName { get; set; }

    [JsonProperty("BranchName")]
    public string BranchName { get; set; }

    [JsonProperty("CountryCode")]
    public string CountryCode { get; set; }

    [JsonProperty("CountryName")]
    public string CountryName { get; set; }

    [JsonProperty("SubdivisionCode")]
    public string SubdivisionCode { get; set; }

    [JsonProperty("SubdivisionName")]
    public string SubdivisionName { get; set; }

    [JsonProperty("CityCode")]
    public string CityCode { get; set; }

    [JsonProperty("CityName")]
    public string CityName { get; set; }

    [JsonProperty("AddressLine")]
    public string AddressLine { get; set; }

    [JsonProperty("Telephone")]
    public string Telephone { get; set; }

    [JsonProperty("Cellphone")]
    public string Cellphone { get; set; }

    [JsonProperty("Email")]
    public string Email { get; set; }

    /// <summary>
    /// Nullable, so an absent customer code stays null instead of becoming 0.
    /// </summary>
    [JsonProperty("CustomerCode")]
    public int? CustomerCode { get; set; }

    public LegalOrganizationType AdditionalAccountID { get; set; }
    public string TaxLevelCodeListName { get; set; }
    public string TaxTributeCode { get; set; }
    public string TaxTributeName { get; set; }
    public string FiscalResponsability { get; set; }
    public string PostalZone { get; set; }
    /// <summary>
    /// Spelled PartecipationPercent in both the property and its JSON key, so renaming either
    /// changes the serialized form.
    /// </summary>
    [JsonProperty("PartecipationPercent")]
    public decimal PartecipationPercent { get; set; }
    public string CustomerNeighborhoodName { get; set; }
}
