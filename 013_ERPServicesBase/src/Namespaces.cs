// Namespaces that files of 013 import (`using X;`) and that no part, model project, package or framework
// declares, while no type from them is used: the given using lines are left over from the projects the
// files came from. A namespace only exists through a type, so each gets an internal marker class here,
// which lets the given using lines stay as they are.
//
// ERP.Services.Base.Core, ERP.Services.Core and ERP.Services.Integration are among them: inside namespace
// ERP.Services.Base they hide ERP.Core and ERP.Integration, so the few names written `Core.X` and
// `Integration.X` in ThirdService, CEDIServices, SalesOrderService, NewSalesOrderService and
// CEDI/SalesApprovalService are written from the root (`ERP.Core.X`, `ERP.Integration.X`).

namespace BasesG { internal static class NamespaceMarker { } }
namespace ERP.Common.Data { internal static class NamespaceMarker { } }
namespace ERP.Core.Authorization { internal static class NamespaceMarker { } }
namespace ERP.Core.CommandsServer { internal static class NamespaceMarker { } }
namespace ERP.Core.CommandsServer.Commands { internal static class NamespaceMarker { } }
namespace ERP.Core.CommandsServer.Results.Imputable { internal static class NamespaceMarker { } }
namespace ERP.Core.CommandsServer.Results.TradeDocument { internal static class NamespaceMarker { } }
namespace ERP.Core.EDocuments { internal static class NamespaceMarker { } }
namespace ERP.Core.Helpers { internal static class NamespaceMarker { } }
namespace ERP.Core.Lib.Services { internal static class NamespaceMarker { } }
namespace ERP.Core.ListsHelpers { internal static class NamespaceMarker { } }
namespace ERP.Core.ObjectivesBonus { internal static class NamespaceMarker { } }
namespace ERP.Core.Providers { internal static class NamespaceMarker { } }
namespace ERP.DAL.Core.ERPShard { internal static class NamespaceMarker { } }
namespace ERP.DAL.EBEntities { internal static class NamespaceMarker { } }
namespace ERP.Entities.BankReconciliation { internal static class NamespaceMarker { } }
namespace ERP.Entities.DTO.Article { internal static class NamespaceMarker { } }
namespace ERP.Entities.DTO.Location.City { internal static class NamespaceMarker { } }
namespace ERP.Entities.DTO.Requests { internal static class NamespaceMarker { } }
namespace ERP.Entities.DTO.Response { internal static class NamespaceMarker { } }
namespace ERP.Entities.Documents { internal static class NamespaceMarker { } }
namespace ERP.Entities.Dtos { internal static class NamespaceMarker { } }
namespace ERP.Entities.EInvoice { internal static class NamespaceMarker { } }
namespace ERP.Entities.Exceptions { internal static class NamespaceMarker { } }
namespace ERP.Entities.Filters { internal static class NamespaceMarker { } }
namespace ERP.Entities.Imputable { internal static class NamespaceMarker { } }
namespace ERP.Entities.Integration.Pellarel.Export { internal static class NamespaceMarker { } }
namespace ERP.Entities.Mobile.Dtos { internal static class NamespaceMarker { } }
namespace ERP.Entities.Mobile.Resources { internal static class NamespaceMarker { } }
namespace ERP.Entities.Shared { internal static class NamespaceMarker { } }
namespace ERP.Entities.results { internal static class NamespaceMarker { } }
namespace ERP.EntityServices { internal static class NamespaceMarker { } }
namespace ERP.Helpers { internal static class NamespaceMarker { } }
namespace ERP.Integration.Core.Clients.Alegra { internal static class NamespaceMarker { } }
namespace ERP.Integration.Core.Clients.Alegra.Request { internal static class NamespaceMarker { } }
namespace ERP.Integration.Core.Clients.Alegra.Response { internal static class NamespaceMarker { } }
namespace ERP.Integration.Dtos.Catalogue { internal static class NamespaceMarker { } }
namespace ERP.Integration.EB { internal static class NamespaceMarker { } }
namespace ERP.Integration.Helpers { internal static class NamespaceMarker { } }
namespace ERP.Integration.Services.Pellarel { internal static class NamespaceMarker { } }
namespace ERP.Sales.DocTransf { internal static class NamespaceMarker { } }
namespace ERP.Sales.Helpers.Documents { internal static class NamespaceMarker { } }
namespace ERP.Sales.Helpers.PrintingHelpers { internal static class NamespaceMarker { } }
namespace ERP.Services.Base.Core { internal static class NamespaceMarker { } }
namespace ERP.Services.Base.Payloads { internal static class NamespaceMarker { } }
namespace ERP.Services.Base.TypesAndValidations { internal static class NamespaceMarker { } }
namespace ERP.Services.Core { internal static class NamespaceMarker { } }
namespace ERP.Services.Electronic { internal static class NamespaceMarker { } }
namespace ERP.Services.Integration { internal static class NamespaceMarker { } }
namespace ERP.Services.Receivables { internal static class NamespaceMarker { } }
namespace ERP.Services.Util { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.Dto.Imputted { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.EDocuments.Depreceated { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.JMessagesEmit { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.Mobile.Imputables { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.Mobile.Imputed { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.Mobile.Journal { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.Mobile.Vendors { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.Rules { internal static class NamespaceMarker { } }
namespace ERP.Services.Util.TradeDocument { internal static class NamespaceMarker { } }
namespace ERP.Util { internal static class NamespaceMarker { } }
namespace ERP.Util.Helpers { internal static class NamespaceMarker { } }
namespace ERP.Util.WorkFlow { internal static class NamespaceMarker { } }
namespace Fennetix.Common.Data.Core.DataAccess { internal static class NamespaceMarker { } }
namespace Fennetix.Common.Data.Core.Pagination { internal static class NamespaceMarker { } }
namespace Fennetix.Common.Data.Core.UnitOfWork { internal static class NamespaceMarker { } }
namespace Fennetix.Common.EDocumentos.Base { internal static class NamespaceMarker { } }
namespace Fennetix.Common.Logging.Base { internal static class NamespaceMarker { } }
namespace Fennetix.EDocuments.Entities.Client.Dtos { internal static class NamespaceMarker { } }
namespace Fennetix.EDocuments.Entities.ControlDocument { internal static class NamespaceMarker { } }
namespace GalviRia.Common.Printing.Model { internal static class NamespaceMarker { } }
namespace Invoice.Integration.Dto { internal static class NamespaceMarker { } }
// Aliases of DocumentServices.6 (ContaCommands, InvCommands, InvResults) name these as namespaces; no name
// under them is used.
namespace ERP.Core.CommandsServer.Commands.ContabilizadorCommands { internal static class NamespaceMarker { } }
namespace ERP.Core.CommandsServer.Commands.InvProcessor { internal static class NamespaceMarker { } }
namespace ERP.Core.CommandsServer.Results.Inventario { internal static class NamespaceMarker { } }
// Imported here and in 021, where they are declared empty (an empty declaration gives no namespace to
// other assemblies); no type from them is used.
namespace ERP.Core.Purchase { internal static class NamespaceMarker { } }
namespace Pritetra.WelneDor.Extensions { internal static class NamespaceMarker { } }
namespace Fennetix.Common.Data.Core.Entities { internal static class NamespaceMarker { } }
namespace ERP.Lic.GastronomySelfCheckout { internal static class NamespaceMarker { } }
