/*
 * Resource data for an e-documents platform: company id number, name and phone, with country and
 * language as value-description pairs.
 */
namespace Fennetix.Licensing.Dto.ResourceData
{
    public class EDocumentsPlatform : ResourceBase
    {
        public EDocumentsPlatform()
        {
            Type = GetType().FullName;
            // Country and Language start as empty Types objects, so their fields can be set
            // without a null check.
            Country = new Types();
            Language = new Types();
        }

        public string IdentificationNumber { get; set; }
        public string CompanyName { get; set; }
        public string PhoneNumber { get; set; }
        public Types Country { get; set; }
        public Types Language { get; set; }
    }
}
