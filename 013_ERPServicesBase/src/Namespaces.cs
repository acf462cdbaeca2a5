// Namespaces that files of 013 import (`using X;`) and that no part, model project, package or framework
// declares, while no type from them is used: the given using lines are left over from the projects the
// files came from. Declared here empty so the given using lines stay as they are.
//
// ERP.Services.Base.Core, ERP.Services.Core and ERP.Services.Integration are among them: inside namespace
// ERP.Services.Base they hide ERP.Core and ERP.Integration, so the few names written `Core.X` and
// `Integration.X` in ThirdService, CEDIServices, SalesOrderService, NewSalesOrderService and
// CEDI/SalesApprovalService are written from the root (`ERP.Core.X`, `ERP.Integration.X`).

namespace BasesG { }
namespace ERP.Common.Data { }
namespace ERP.Core.Authorization { }
namespace ERP.Core.CommandsServer { }
namespace ERP.Core.CommandsServer.Commands { }
namespace ERP.Core.CommandsServer.Results.Imputable { }
namespace ERP.Core.CommandsServer.Results.TradeDocument { }
namespace ERP.Core.EDocuments { }
namespace ERP.Core.Helpers { }
namespace ERP.Core.Lib.Services { }
namespace ERP.Core.ListsHelpers { }
namespace ERP.Core.ObjectivesBonus { }
namespace ERP.Core.Providers { }
namespace ERP.DAL.Core.ERPShard { }
namespace ERP.DAL.EBEntities { }
namespace ERP.Entities.BankReconciliation { }
namespace ERP.Entities.DTO.Article { }
namespace ERP.Entities.DTO.Location.City { }
namespace ERP.Entities.DTO.Requests { }
namespace ERP.Entities.DTO.Response { }
namespace ERP.Entities.Documents { }
namespace ERP.Entities.Dtos { }
namespace ERP.Entities.EInvoice { }
namespace ERP.Entities.Exceptions { }
namespace ERP.Entities.Filters { }
namespace ERP.Entities.Imputable { }
namespace ERP.Entities.Integration.Pellarel.Export { }
namespace ERP.Entities.Mobile.Dtos { }
namespace ERP.Entities.Mobile.Resources { }
namespace ERP.Entities.Shared { }
namespace ERP.Entities.results { }
namespace ERP.EntityServices { }
namespace ERP.Helpers { }
namespace ERP.Integration.Core.Clients.Alegra { }
namespace ERP.Integration.Core.Clients.Alegra.Request { }
namespace ERP.Integration.Core.Clients.Alegra.Response { }
namespace ERP.Integration.Dtos.Catalogue { }
namespace ERP.Integration.EB { }
namespace ERP.Integration.Helpers { }
namespace ERP.Integration.Services.Pellarel { }
namespace ERP.Sales.DocTransf { }
namespace ERP.Sales.Helpers.Documents { }
namespace ERP.Sales.Helpers.PrintingHelpers { }
namespace ERP.Services.Base.Core { }
namespace ERP.Services.Base.Payloads { }
namespace ERP.Services.Base.TypesAndValidations { }
namespace ERP.Services.Core { }
namespace ERP.Services.Electronic { }
namespace ERP.Services.Integration { }
namespace ERP.Services.Receivables { }
namespace ERP.Services.Util { }
namespace ERP.Services.Util.Dto.Imputted { }
namespace ERP.Services.Util.EDocuments.Depreceated { }
namespace ERP.Services.Util.JMessagesEmit { }
namespace ERP.Services.Util.Mobile.Imputables { }
namespace ERP.Services.Util.Mobile.Imputed { }
namespace ERP.Services.Util.Mobile.Journal { }
namespace ERP.Services.Util.Mobile.Vendors { }
namespace ERP.Services.Util.Rules { }
namespace ERP.Services.Util.TradeDocument { }
namespace ERP.Util { }
namespace ERP.Util.Helpers { }
namespace ERP.Util.WorkFlow { }
namespace Fennetix.Common.Data.Core.DataAccess { }
namespace Fennetix.Common.Data.Core.Pagination { }
namespace Fennetix.Common.Data.Core.UnitOfWork { }
namespace Fennetix.Common.EDocumentos.Base { }
namespace Fennetix.Common.Logging.Base { }
namespace Fennetix.EDocuments.Entities.Client.Dtos { }
namespace Fennetix.EDocuments.Entities.ControlDocument { }
namespace GalviRia.Common.Printing.Model { }
namespace Invoice.Integration.Dto { }
// Aliases of DocumentServices.ProcessMobileDocumentV2 (ContaCommands, InvCommands, InvResults) name these as
// namespaces; no name under them is used.
namespace ERP.Core.CommandsServer.Commands.ContabilizadorCommands { }
namespace ERP.Core.CommandsServer.Commands.InvProcessor { }
namespace ERP.Core.CommandsServer.Results.Inventario { }
// Imported here and in 021, where they are declared empty (an empty declaration gives no namespace to
// other assemblies); no type from them is used.
namespace ERP.Core.Purchase { }
namespace Pritetra.WelneDor.Extensions { }
namespace Fennetix.Common.Data.Core.Entities { }
namespace ERP.Lic.GastronomySelfCheckout { }
