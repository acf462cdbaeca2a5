// Namespaces that 005's files import (using directives) and that no project declares, while no type
// from them is used: a namespace exists only through a type, so each gets one internal marker class.

namespace ERP.BLL.Core
{
    internal static class SalesImportedNamespace_ERP_BLL_Core { }
}

namespace ERP.BLL.WCF
{
    internal static class SalesImportedNamespace_ERP_BLL_WCF { }
}

namespace ERP.Core.Audit
{
    internal static class SalesImportedNamespace_ERP_Core_Audit { }
}

namespace ERP.Core.DAO
{
    internal static class SalesImportedNamespace_ERP_Core_DAO { }
}

namespace ERP.Core.Helpers
{
    internal static class SalesImportedNamespace_ERP_Core_Helpers { }
}

namespace ERP.Core.Kits
{
    internal static class SalesImportedNamespace_ERP_Core_Kits { }
}

namespace ERP.Core.Logging
{
    internal static class SalesImportedNamespace_ERP_Core_Logging { }
}

namespace ERP.Core.My
{
    internal static class SalesImportedNamespace_ERP_Core_My { }
}

namespace ERP.Core.Other
{
    internal static class SalesImportedNamespace_ERP_Core_Other { }
}

namespace ERP.Core.Sales.DataTransfer
{
    internal static class SalesImportedNamespace_ERP_Core_Sales_DataTransfer { }
}

namespace ERP.Core.Service
{
    internal static class SalesImportedNamespace_ERP_Core_Service { }
}

namespace ERP.Core.Tasks
{
    internal static class SalesImportedNamespace_ERP_Core_Tasks { }
}

namespace ERP.Core.WsCentral
{
    internal static class SalesImportedNamespace_ERP_Core_WsCentral { }
}

namespace ERP.CuentasPor
{
    internal static class SalesImportedNamespace_ERP_CuentasPor { }
}

namespace ERP.DAL.Core.IntegrationModelBase
{
    internal static class SalesImportedNamespace_ERP_DAL_Core_IntegrationModelBase { }
}

namespace ERP.DAL.Core.IntegrationModelBase.Models
{
    internal static class SalesImportedNamespace_ERP_DAL_Core_IntegrationModelBase_Models { }
}

namespace ERP.DAL.Core.Interfaces
{
    internal static class SalesImportedNamespace_ERP_DAL_Core_Interfaces { }
}

namespace ERP.DAL.DTO
{
    internal static class SalesImportedNamespace_ERP_DAL_DTO { }
}

namespace ERP.DAL.Persistence
{
    internal static class SalesImportedNamespace_ERP_DAL_Persistence { }
}

namespace ERP.DAL.Repositories.Inventory
{
    internal static class SalesImportedNamespace_ERP_DAL_Repositories_Inventory { }
}

namespace ERP.Entities.AccessTracking
{
    internal static class SalesImportedNamespace_ERP_Entities_AccessTracking { }
}

namespace ERP.Entities.Data.WMS.Parameter
{
    internal static class SalesImportedNamespace_ERP_Entities_Data_WMS_Parameter { }
}

namespace ERP.Entities.Datasets
{
    internal static class SalesImportedNamespace_ERP_Entities_Datasets { }
}

namespace ERP.Entities.Default
{
    internal static class SalesImportedNamespace_ERP_Entities_Default { }
}

namespace ERP.Entities.Docs.Sales
{
    internal static class SalesImportedNamespace_ERP_Entities_Docs_Sales { }
}

namespace ERP.Entities.Dtos.AccountsReceivable
{
    internal static class SalesImportedNamespace_ERP_Entities_Dtos_AccountsReceivable { }
}

namespace ERP.Entities.Interfaces
{
    internal static class SalesImportedNamespace_ERP_Entities_Interfaces { }
}

namespace ERP.Entities.Queries.Inventory
{
    internal static class SalesImportedNamespace_ERP_Entities_Queries_Inventory { }
}

namespace ERP.Entities.Queries.ItPartStatistics
{
    internal static class SalesImportedNamespace_ERP_Entities_Queries_ItPartStatistics { }
}

namespace ERP.Entities.Queries.Sales
{
    internal static class SalesImportedNamespace_ERP_Entities_Queries_Sales { }
}

namespace ERP.Entities.Queries.Sales.Promocion
{
    internal static class SalesImportedNamespace_ERP_Entities_Queries_Sales_Promocion { }
}

namespace ERP.Entities.Repositories
{
    internal static class SalesImportedNamespace_ERP_Entities_Repositories { }
}

namespace ERP.Entities.Results.Inventory.Itpart
{
    internal static class SalesImportedNamespace_ERP_Entities_Results_Inventory_Itpart { }
}

namespace ERP.Entities.Results.ItPartStatistics
{
    internal static class SalesImportedNamespace_ERP_Entities_Results_ItPartStatistics { }
}

namespace ERP.Entities.Results.Lists
{
    internal static class SalesImportedNamespace_ERP_Entities_Results_Lists { }
}

namespace ERP.Entities.Results.Sales.Documents
{
    internal static class SalesImportedNamespace_ERP_Entities_Results_Sales_Documents { }
}

namespace ERP.Entities.Results.Structure
{
    internal static class SalesImportedNamespace_ERP_Entities_Results_Structure { }
}

namespace ERP.Entities.ViewModels.Sales
{
    internal static class SalesImportedNamespace_ERP_Entities_ViewModels_Sales { }
}

namespace ERP.Extensions
{
    internal static class SalesImportedNamespace_ERP_Extensions { }
}

namespace ERP.Integration.Core.Base
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_Base { }
}

namespace ERP.Integration.Core.DTOs.SellModDiscountRules
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_DTOs_SellModDiscountRules { }
}

namespace ERP.Integration.Core.Exceptions
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_Exceptions { }
}

namespace ERP.Integration.Core.External
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_External { }
}

namespace ERP.Integration.Core.FidelizacionClienteIntegration
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_FidelizacionClienteIntegration { }
}

namespace ERP.Integration.Core.InventorySubsystem
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_InventorySubsystem { }
}

namespace ERP.Integration.Core.SynchronizationHelper
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_SynchronizationHelper { }
}

namespace ERP.Integration.Core.TryToGetResponse.Handlers
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_TryToGetResponse_Handlers { }
}

namespace ERP.Integration.Core.TryToGetResponse.Handlers.Base
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_TryToGetResponse_Handlers_Base { }
}

namespace ERP.Integration.Core.TryToGetResponse.Handlers.Base.Interfaces
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_TryToGetResponse_Handlers_Base_Interfaces { }
}

namespace ERP.Integration.Core.TryToGetResponse.Handlers.Model
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_TryToGetResponse_Handlers_Model { }
}

namespace ERP.Integration.Core.TryToGetResponse.Handlers.Model.Data
{
    internal static class SalesImportedNamespace_ERP_Integration_Core_TryToGetResponse_Handlers_Model_Data { }
}

namespace ERP.Logic.Tools
{
    internal static class SalesImportedNamespace_ERP_Logic_Tools { }
}

namespace ERP.OrderReservation.WMS
{
    internal static class SalesImportedNamespace_ERP_OrderReservation_WMS { }
}

namespace ERP.Resources.Texts
{
    internal static class SalesImportedNamespace_ERP_Resources_Texts { }
}

namespace ERP.Sales.POS.Interafce
{
    internal static class SalesImportedNamespace_ERP_Sales_POS_Interafce { }
}

namespace ERP.Sales.POS.Synchronization.Extensions
{
    internal static class SalesImportedNamespace_ERP_Sales_POS_Synchronization_Extensions { }
}

namespace ERP.Synchronization
{
    internal static class SalesImportedNamespace_ERP_Synchronization { }
}

namespace ERP.Synchronization.ConectionStatus
{
    internal static class SalesImportedNamespace_ERP_Synchronization_ConectionStatus { }
}

namespace Fennetix.Common.Core.Collections
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_Collections { }
}

namespace Fennetix.Common.Core.ExceptionHandling
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_ExceptionHandling { }
}

namespace Fennetix.Common.Core.Extensions.Collections
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_Extensions_Collections { }
}

namespace Fennetix.Common.Core.Helpers
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_Helpers { }
}

namespace Fennetix.Common.Core.InterfaceImplementations
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_InterfaceImplementations { }
}

namespace Fennetix.Common.Core.Properties
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_Properties { }
}

namespace Fennetix.Common.Core.Settings
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_Settings { }
}

namespace Fennetix.Common.Core.Utils.Extensions
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_Utils_Extensions { }
}

namespace Fennetix.Common.Data.Core.Extensions
{
    internal static class SalesImportedNamespace_Fennetix_Common_Data_Core_Extensions { }
}

namespace Fennetix.Common.Synchronization.Interfaces
{
    internal static class SalesImportedNamespace_Fennetix_Common_Synchronization_Interfaces { }
}

namespace Fennetix.Common.Synchronization.Provider
{
    internal static class SalesImportedNamespace_Fennetix_Common_Synchronization_Provider { }
}

namespace ERP.DAL.Helpers
{
    internal static class SalesImportedNamespace_ERP_DAL_Helpers { }
}

namespace ERP.Tools
{
    internal static class SalesImportedNamespace_ERP_Tools { }
}

namespace Fennetix.Common.Core.Managers
{
    internal static class SalesImportedNamespace_Fennetix_Common_Core_Managers { }
}

namespace ERP.Core.Managers
{
    internal static class SalesImportedNamespace_ERP_Core_Managers { }
}

namespace Fennetix.Common.Extensions
{
    internal static class SalesImportedNamespace_Fennetix_Common_Extensions { }
}

namespace ERP.Entities.Results.Accounting
{
    internal static class SalesImportedNamespace_ERP_Entities_Results_Accounting { }
}

namespace ERP.Sales.Core.Configuration
{
    internal static class SalesImportedNamespace_ERP_Sales_Core_Configuration { }
}

