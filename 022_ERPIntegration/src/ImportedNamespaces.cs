// Namespaces that files of 022 import (using directives and aliases) and that stand nowhere in the parts: the
// generated service references and integration folders they point at were not shipped, and nothing in the
// importing files needs a type from them. Declared here empty so the given using lines stay as written.
namespace ERP.Integration.AXIntegrationServiceReference { }
namespace ERP.Integration.Core.ADODBHelpers { }
namespace ERP.Integration.Core.BaseGenerator { }
namespace ERP.Integration.Core.DTO { }
namespace ERP.Integration.Core.ExternalERPs.Pellarel { }
namespace ERP.Integration.Core.StructureModel { }
namespace ERP.Integration.DataEntities { }
namespace ERP.Integration.Dtos.SiigoPyme { }
namespace ERP.Integration.DynamicsAXEndPoint { }
namespace ERP.Integration.DynamicsWS.CustomersLoyaltyService { }
namespace ERP.Integration.DynamicsWS.CustomersV3Service { }
namespace ERP.Integration.DynamicsWS.SalesLinesService { }
namespace ERP.Integration.DynamicsWS.SalesOrdersService { }
namespace ERP.Integration.DynamicsWS.SalesQuotationLinesService { }
namespace ERP.Integration.DynamicsWS.TabOrdersService.EDocument { }
namespace ERP.Integration.EntitiesCreateUpdateSync { }
namespace ERP.Integration.Gama { }
namespace ERP.Integration.Model.LocalERP { }
namespace ERP.Integration.Optimoroutes { }
namespace ERP.Integration.OptimoroutesSync { }
namespace ERP.Integration.RemoteRepositories { }
namespace ERP.Integration.WooCommerceServiceReference { }
namespace AXConector { }
namespace DynamicsAX.Wcf.OData.Entities { }
namespace Entities.AXModels { }
namespace Microsoft.Dynamics.AX.Services.Contracts.OData.DataEntities { }
namespace OQServiceReference { }
namespace OptimoRoutes.BN { }
namespace WooComerce.Intefaces { }
namespace WooCommerceNET.WooCommerce.v3.Extension { }
namespace WooCommerceNET.WooCommerce.v3.Rest { }

namespace ERP.Integration.WoocommerceSync
{
    /// <summary>Imported with using static by marca_synchronizer; no member of it is called.</summary>
    public static class CommsFunctions { }
}
