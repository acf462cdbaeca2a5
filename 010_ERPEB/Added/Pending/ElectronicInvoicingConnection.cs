// Pending in ERP.Core (owned by the ERP.Core part): the members 010 reads from the electronic
// invoicing connection. Built only while ERP.Core has no ElectronicInvoicingConnection.cs (see
// ERP.EB.csproj); the ERP.Core copy replaces it.
namespace ERP.Core
{
    public class ElectronicInvoicingConnection
    {
        /// <summary>Address of the provider's web service.</summary>
        public string UrlWebService { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>Identification (NIT) of the issuing company at the provider.</summary>
        public string NumberIdThird { get; set; }
        /// <summary>Environment, numbered as ApplicationEnvironment (1 production, 2 test).</summary>
        public short Ambiente { get; set; }
        public int TenantId { get; set; }
    }
}
