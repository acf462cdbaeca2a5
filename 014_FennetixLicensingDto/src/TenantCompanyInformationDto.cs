/*
 * Flattens a tenant's company details: ids, resource name, company id number, name and phone, and
 * country and language as id plus name.
 */
namespace Fennetix.Licensing.Dto
{
    public class TenantCompanyInformationDto
    {
        /// <summary>
        /// The ids are nullable, so any of them can be left unset as null rather than 0.
        /// </summary>
        public int? TenantId { get; set; }
        public int? CompanyInformationId { get; set; }
        public int? UserAccountResourceId { get; set; }
        public string UserAccountResourceName { get; set; }
        public string IdentificationNumber { get; set; }
        public string CompanyName { get; set; }
        public string PhoneNumber { get; set; }
        public int? CountryId { get; set; }
        public string CountryName { get; set; }
        public int? LanguageId { get; set; }
        public string LanguageName { get; set; }

        /// <summary>
        /// Read-only label built on each read: id 5 and name Alpha give "CompanyInfoId: 5 - Alpha";
        /// a null id leaves a blank between the colon and the dash.
        /// </summary>
        public string CompanyInfoIdCompanyName
        {
            get => $"CompanyInfoId: {CompanyInformationId} - {CompanyName}";
        }
    }
}
