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

// Namespaces of the model and library parts that files of 022 import and that no part declares; nothing in the
// importing files needs a type from them (ERP.Sales.* is left to part 005).
namespace ERP.BussinesEntities { }
namespace ERP.Core.DatosExtra.WooCommerce { }
namespace ERP.Core.Global.Extensions { }
namespace ERP.Core.ProdConstants { }
namespace ERP.Core.Serialization { }
namespace ERP.DAL.Mappings { }
namespace ERP.DAL.Models { }
namespace ERP.Entities.Bases { }
namespace ERP.Entities.Configurataion { }
namespace ERP.Entities.Constants { }
namespace ERP.Entities.Core { }
namespace ERP.Entities.Enumeraciones { }
namespace ERP.Entities.GridModels { }
namespace ERP.Entities.Input { }
namespace ERP.Entities.Inventory { }
namespace ERP.Entities.Logistica { }
namespace ERP.Entities.Master { }
namespace ERP.Entities.Query { }
namespace ERP.Entities.RespuestaAPI { }
namespace ERP.Entities.Results.Payroll.Compact { }
namespace ERP.Entities.Security.Core { }
namespace ERP.Enumerations.DispatchWrapper { }
namespace ERP.Enumerations.GenericServices { }
namespace ERP.Interfaces { }
namespace ERP.Logistica { }
namespace ERP.Utilities { }
namespace Fennetix.Common.BLEntities { }
namespace Fennetix.Common.Core.Exceptions { }
namespace Fennetix.Common.Core.JSON { }
namespace Fennetix.Common.Core.Models.ValidationException { }
namespace Fennetix.Common.Core.Utilities { }
namespace Fennetix.Common.Core.Utils.Attributes { }
namespace Fennetix.Common.Data.Core.Common { }
namespace Fennetix.Common.Data.Core.Dynamics.Attributes { }
namespace Fennetix.Common.Data.Core.Exceptions { }
namespace Fennetix.Common.Data.Core.Repositories.EF { }
namespace Fennetix.Common.Data.DataTransfer { }
namespace Fennetix.Common.DataAccessLayer { }
namespace Fennetix.Common.DataIO.File.HEC { }
namespace Fennetix.Common.DataIO.File.Systems { }
namespace Fennetix.Common.DataIO.FileHelpersConverter { }
namespace Fennetix.Common.DataIO.Synchronization.Error { }
namespace Fennetix.Common.DataIO.Synchronization.Transformers.Type { }
namespace Fennetix.Common.Dynamics.Linq.Main.Attributes { }
namespace Fennetix.Common.Extensions { }
namespace Fennetix.Common.Logging { }
namespace Fennetix.Common.Serialization.JsonFile.ServiceStack { }
namespace Fennetix.Common.Synchronization.Compare { }
namespace Fennetix.Common.Synchronization.Core.ExtractAdapters.Attributes { }
namespace Fennetix.Common.Synchronization.Core.LoadAdapters.Attributes { }
namespace Fennetix.Common.Synchronization.Parameters { }
namespace Fennetix.Common.Synchronization.S1ERPSynchronization { }
namespace Fennetix.Common.Synchronization.Sync.Models { }
namespace Fennetix.Common.Synchronization.SynchronizationConfig { }
namespace Fennetix.Common.Web.BL.BLEntities { }
namespace Fennetix.Services.Contracts { }

// Types imported with using static by Cafe and UltimateAffiliatePro files whose members those files don't call;
// they stand nowhere. Internal, so they are seen by this project only.
namespace Fennetix.Common.Aux { internal static class EnumDesc { } }
namespace Fennetix.Common.Core
{
    internal static class CoreHelper { }
    internal static class DateTimeHelper { }
    internal static class EnumExtensionMethods { }
    internal static class Querys { }
}
namespace Fennetix.Common.DataIO { internal static class DbFactory { } }
