namespace ERP.Lic
{
    /// <summary>Third party as exchanged by the integration API (customer, salesman...).</summary>
    public class ThirdParty
    {
        public string id { get; set; }
        public string idpadre { get; set; }
        public string nombre { get; set; }
        public string direccion { get; set; }
        public string telefono { get; set; }
        public string email { get; set; }
        public string ciudadId { get; set; }
        public string claseid { get; set; }
        public bool esvendedor { get; set; }
        public string tipoctabanco { get; set; }
        public Customer Customer { get; set; }
        public PaymentTerm PaymentTerm { get; set; }
        public List<SalesmanCustomer> SalesmanCustomers { get; set; }
    }

    /// <summary>Customer data of a third party (price list, term, credit limit).</summary>
    public class Customer
    {
        public string listprecioID { get; set; }
        public int plazo { get; set; }
        public decimal cupo { get; set; }
    }

    /// <summary>Payment term (condipago) of a third party.</summary>
    public class PaymentTerm
    {
        public string Codigo { get; set; }
        public string Nombre { get; set; }
        public int Plazo { get; set; }
        public string FpagoID { get; set; }
    }

    /// <summary>A salesman assigned to a customer (tervend).</summary>
    public class SalesmanCustomer
    {
        public string clienteID { get; set; }
        public string vendedorID { get; set; }
        public bool predet { get; set; }
    }

    /// <summary>Company (licensed resource) with the applications and modules a user may use in it.</summary>
    public class Enterprise
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public List<Application> Applications { get; set; } = new List<Application>();
    }

    /// <summary>Application of the platform with the modules granted.</summary>
    public class Application
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string TradeName { get; set; }
        public string Description { get; set; }
        public List<ApplicationModule> Modules { get; set; } = new List<ApplicationModule>();
    }

    public class ApplicationModule
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>The licensing platform catalogue (applications and modules).</summary>
    public static class Platform
    {
        /// <summary>The applications of the given modules (of every platform), each with only those modules.</summary>
        public static List<Application> GetGroupedSpecificModules(IEnumerable<short> modulos)
        {
            var ids = modulos.Select(m => (int)m).Distinct().ToList();
            return Fennetix.Licensing.Constants.GlobalPlatform.Instance.AllApplications.Where(a => a.Modules.Any(m => ids.Contains(m.Id)))
                .Select(a => new Application
                {
                    Id = a.Id,
                    Name = a.Name,
                    TradeName = a.TradeName,
                    Description = a.Description,
                    Modules = a.Modules.Where(m => ids.Contains(m.Id)).Select(m => new ApplicationModule { Id = m.Id, Name = m.Name }).ToList(),
                }).ToList();
        }
    }

    /// <summary>Company a licence serial activates: resource, serial, customer and authorised database.</summary>
    public class SerialActivationEnterprise
    {
        public int LicResourceID { get; set; }
        public string Serial { get; set; }
        public string ThirdName { get; set; }
        public string ThirdPartyID { get; set; }
        public string AuthorizedDatabase { get; set; }
    }

    /// <summary>Applications whose versions are published for licences (ids of the ERP5 platform catalogue).</summary>
    public enum Applications
    {
        ERP = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.ERP,
        POS = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.POS,
        Accounting = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.Accounting,
        PickingWeb = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.PickingWeb,
        PickingMobile = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.PickingMobile,
        SalesForceManagement = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.SalesForceManagement,
        SalesForceV2B = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.SalesForceV2B,
        SalesForceV2BWeb = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.SalesForceV2BWeb,
        SalesForceA2B = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.SalesForceA2B,
        SalesForceA2BWeb = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.SalesForceA2BWeb,
        ServiceManagerManagement = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.ServiceManagerManagement,
        ServiceManager = Fennetix.Licensing.Constants.ERP5PlatformApplicationIds.ServiceManager,
    }
}
