namespace ERP.Core { public partial class AcumuladoVacacionesResultx { } }
namespace ERP.Core { public partial class SalesOrderApprovalFlowSetting { } }
namespace ERP.Core { public partial class DocumentBuilderBase { } }
namespace ERP.Entities { public partial class Lote { } }
namespace ERP.Constants { public partial class ConstantsEnums { } }
namespace ERP.Core { public partial class MetaItemResult { } }
namespace ERP.Core { public partial class DocumentBuilderItartBase { } }
namespace ERP.Constants { public partial class EnumsERP { } }
namespace ERP.Core { public partial class ClaseComprobante { } }
namespace ERP.Entities.Results.Payroll.Taxes { public partial class ReteDeducMensualResult { } }
namespace ERP.Entities.Results.Payroll.Taxes { public partial class RetePoliticaAplicaResult { } }
namespace ERP.Tax { public partial class TaxConstants { } }
namespace ERP.Core { public partial class IDocSaveManager { } }
namespace ERP.Core { public partial class PointsRedemptionBillingStatusView { } }
namespace ERP.Constants { public partial class Constants { } }
namespace ERP.Constants { public partial class BillingRedemptionsLoyalyProgram { } }
namespace GalnoLio { }
namespace ERP.Core { public partial class PellarelIntegrationModel { } }
namespace ERP.Core { public partial class GalnoLio { } }
namespace ERP.Integration.Pellarel { }
namespace ERP.Core { public partial class InventoryNoteDocument { } }
namespace ERP.Core { public partial class SalesDocument { } }
namespace ERP.Entities { public partial class ItemStockNegativo { } }
namespace ERP.Core { public partial class PurchaseOrderSupplierUtility { } }
namespace ERP.Core { public partial class SalesOrderPicking { } }
namespace ERP.Core { public partial class ProblemDetail { } }
namespace ERP.Constants { public partial class RolesBD { } }
namespace ERP.Core { public partial class AsegurableEntidadOperacion { } }
namespace ERP.Constants { public partial class RolesPermiso { } }
namespace ERP.Core { public partial class SQLUtil { } }
namespace ERP.EB.EDocuments { }
namespace ERP.EB.OblelorIntegration { }
namespace ERP.EB.ObvifenIntegration { }
namespace ERP.Core { public partial class ElectronicInvoicingConnection { } }
namespace ERP.Core { public partial class ObviFenModel { } }
namespace ERP.Core { public partial class DocumentLoader { } }
namespace ERP.Core { public partial class InvoiceWsClient { } }
namespace ERP.Core { public partial class InformationProcessCompactAccounting { } }
namespace ERP.Core { public partial class DocCompra { } }
namespace ERP.Core { public partial class ItartCompraCruzado { } }
namespace ERP.Core { public partial class PurchaseReceiptManagement { } }
namespace ERP.Core.IntegrationIO { public partial class SalesRouteIntegrationManager { } }
namespace ERP.Core { public partial class TransportShippingManagement { } }
namespace ERP.Core { public partial class VistaVerificacionDocumento { } }
namespace ERP.Core { public partial class VistaClaseDocVerificacionDocumento { } }
namespace Fennetix.Common.Data.Core.Repositories { public static class IRepository { } }
namespace GalnoLio { public partial class PedidosLogisticaEntity { } }


public enum MetaItemResult { }
public class PointsRedemptionBillingStatusView { }
public class AsegurableEntidadOperacion { }
namespace ERP.Core.RecurringBilling { public class RecurringBillingSchedulerManager { } }
namespace ERP.EB.ObvifenIntegration { public class InvoiceTemp { } public class NoteTemp { } }
namespace ERP.Procesos.Impuestos { public static class ProcesoDescuentosVentasAntiguo { } }
namespace ERP.Core.ExportImportData { public class TaxReports { } }
