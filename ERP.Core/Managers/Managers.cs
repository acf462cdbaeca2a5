using System.Data.Common;
using ERP.Constants;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Repositories;

using Microsoft.EntityFrameworkCore;

namespace ERP.Core.Purchase
{
    /// <summary>
    /// Management of purchase orders of a purchasing sub-module: the orders in given states, their
    /// state changes and the operations that rewrite them (each saved through a save manager).
    /// </summary>
    public class PurchaseOrderManagement
    {
        /// <summary>Creates the save manager of a document on a unit of work.</summary>
        public delegate IDocSaveManager CreateDocSaveManager(UnitOfWorkEF uow, documento doc);

        public PurchaseOrderManagement(PurchaseOrderSubModule subModule, PurchaseOrderTypeOperation? typeOperation, UnitOfWorkEF uow,
            Func<UnitOfWorkEF> delegateCreateUoW, PurchaseCompanySettings parametrosCompra, InventoryCompanySettings parametrosInventario)
        {
            SubModule = subModule;
            TypeOperation = typeOperation;
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
            DelegateCreateUoW = delegateCreateUoW;
            ParametrosCompra = parametrosCompra;
            ParametrosInventario = parametrosInventario;
        }

        public PurchaseOrderSubModule SubModule { get; }
        public PurchaseOrderTypeOperation? TypeOperation { get; }
        public UnitOfWorkEF UoW { get; }
        public Func<UnitOfWorkEF> DelegateCreateUoW { get; }
        public PurchaseCompanySettings ParametrosCompra { get; }
        public InventoryCompanySettings ParametrosInventario { get; }

        /// <summary>Warnings of the last operation.</summary>
        public System.Text.StringBuilder WarningMessages { get; private set; } = new System.Text.StringBuilder();

        private static string EstadoTexto(object e) => Convert.ToString(e, System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Documents of the class in the states, from the date (direct-shipping ones only when asked;
        /// only the given ids when given), as order results with their document id, type, number,
        /// state and direct-shipping flag.
        /// </summary>
        public async Task<List<ERP.Entities.Results.Purchase.OrdenCompraResult>> GetOrdenes(EstadoDocumento[] estados, DateTime? desde, string claseDoc, bool soloDespachoDirecto, bool bandejaCedi, List<int> ids = null)
        {
            var codigos = (estados ?? Array.Empty<EstadoDocumento>()).Select(e => ((int)e).ToString()).ToList();
            var q = from d in UoW.DC.Set<documento>()
                    join t in UoW.DC.Set<tipodoc>() on d.tipo equals t.codigo
                    where t.clasedoc == claseDoc && !d.anulado
                    select d;
            if (desde.HasValue) q = q.Where(d => d.fecha >= desde.Value);
            if (ids != null) q = q.Where(d => ids.Contains(d.id));
            var docs = await q.AsNoTracking().ToListAsync();
            docs = docs.Where(d => codigos.Count == 0 || codigos.Contains(EstadoTexto(EntityMapper.Get(d, "estado"))))
                       .Where(d => !soloDespachoDirecto || d.despachodirecto).ToList();
            return docs.Select(d =>
            {
                var r = new ERP.Entities.Results.Purchase.OrdenCompraResult();
                EntityMapper.CopyTo(d, r);
                EntityMapper.Set(r, "documentoID", d.id);
                EntityMapper.Set(r, "nroordencompra", $"{d.tipo}-{d.numero}");
                EntityMapper.Set(r, "Estado", EntityMapper.Get(d, "estado"));
                EntityMapper.Set(r, "DespachoDirecto", d.despachodirecto);
                return r;
            }).ToList();
        }

        /// <summary>New state for the order and the given items; saved through the save manager.</summary>
        public async Task ChangePurchaseStatus(documento orden, EstadoDocumento nuevoEstado, List<int> itartIds, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
        {
            if (orden == null) throw new ArgumentNullException(nameof(orden));
            notifyProgress?.Invoke($"Cambiando estado de {orden.tipo}-{orden.numero} a {nuevoEstado}");
            foreach (var it in orden.itarts.Where(i => itartIds == null || itartIds.Contains(i.id)))
                await WorkFlowHelper.ChangeStatusItart(UoW.DC, orden, it, nuevoEstado, UoW.CurrentUser);
            WorkFlowHelper.ChangeStatusDocument(UoW.DC, orden, nuevoEstado, UoW.CurrentUser);
            if (createDocSaveManager != null) await createDocSaveManager(UoW, orden).SaveDocumentAsync(false);
            else await UoW.SaveAsync();
        }

        /// <summary>Unit costs of the order items from the supplier's current purchase agreement (provart).</summary>
        public async Task UpdatePurcharseCosts(int ordenID, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null, List<int> itemsIds = null)
        {
            WarningMessages = new System.Text.StringBuilder();
            var orden = await UoW.DC.Set<documento>().Include(d => d.itarts).FirstOrDefaultAsync(d => d.id == ordenID)
                        ?? throw new Exceptions.ValidationException($"No existe la orden {ordenID}.");
            var builder = new DocCompra(orden, UoW, DelegateCreateUoW);
            foreach (var it in builder.Itarts.Where(i => itemsIds == null || itemsIds.Contains(i.id)).ToList())
            {
                var costo = new PurchaseOrderSupplierUtility(UoW, DelegateCreateUoW).GetAgreementCost(orden.terceroID1, it.articuloID);
                if (costo == null)
                {
                    WarningMessages.AppendLine($"El artículo {it.articuloID} no tiene acuerdo de compra con el proveedor {orden.terceroID1}.");
                    continue;
                }
                builder.SetVrunit(costo.Value * (it.factorpres == 0 ? 1 : it.factorpres), it, false);
                notifyProgress?.Invoke($"Costo actualizado: {it.articuloID}");
            }
            builder.CalculoVertical();
            if (createDocSaveManager != null) await builder.SaveDocumentAsync(createDocSaveManager(UoW, orden));
            else await builder.SaveAsync(false);
        }

        public Task GroupPurchaseOrders(List<int> ordenesIds, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
            => throw new NotSupportedException("Agrupar órdenes de compra no está escrito en ERP.Core.");

        public Task SwitchDeliveryMethodPurchaseOrder(bool convertirEnBodega, string tipo, string numero, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
            => throw new NotSupportedException("Cambiar la forma de entrega de una orden de compra no está escrito en ERP.Core.");

        public Task MoveItemsToNewOrder(documento orden, EstadoDocumento estado, string proveedorNuevo, IEnumerable<ItartCompraCantRetira> items, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
            => throw new NotSupportedException("Mover ítems a una orden nueva no está escrito en ERP.Core.");

        public Task RemoveItemsFromTheOrderAndLeaveActiveSalesOrders(documento orden, IEnumerable<ItartCompraCantRetira> items, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
            => throw new NotSupportedException("Retirar ítems de la orden dejando activos los pedidos no está escrito en ERP.Core.");
    }

    /// <summary>Reception of purchase orders (purchases or receipt remissions from the orders).</summary>
    public class PurchaseReceiptManagement
    {
        public PurchaseReceiptManagement(PurchaseOrderSubModule subModule, PurchaseOrderTypeOperation? typeOperation, UnitOfWorkEF uow,
            Func<UnitOfWorkEF> delegateCreateUoW, PurchaseCompanySettings parametrosCompra, InventoryCompanySettings parametrosInventario)
        {
            SubModule = subModule;
            UoW = uow;
            DelegateCreateUoW = delegateCreateUoW;
            ParametrosCompra = parametrosCompra;
            ParametrosInventario = parametrosInventario;
        }

        public PurchaseOrderSubModule SubModule { get; }
        public UnitOfWorkEF UoW { get; }
        public Func<UnitOfWorkEF> DelegateCreateUoW { get; }
        public PurchaseCompanySettings ParametrosCompra { get; }
        public InventoryCompanySettings ParametrosInventario { get; }

        /// <summary>Ids of the sales-order items tied to a purchase-order item (itordcomprarelaitpedidos); with the parent item when asked.</summary>
        public async Task<List<int>> GetSalesOrderItemsIdsRelatedToPurchaseOrder(int itartOrdenCompraID, bool incluirItemPadre = false)
        {
            var ids = await UoW.DC.Set<itordcomprarelaitpedido>().Where(r => r.itordcompraID == itartOrdenCompraID).Select(r => r.itpedID).ToListAsync();
            if (incluirItemPadre) ids.Add(itartOrdenCompraID);
            return ids;
        }

        public Task LoadItPedidoVentaResults(object itartOrdenCompraResult) => throw new NotSupportedException("La carga de los ítems de pedido relacionados no está escrita en ERP.Core.");

        public Task CompletarCompraDirectaEnProceso(object ordenCompraResult, EstadoDocumento estado, Action<string> notifyProgress = null) => throw new NotSupportedException("Completar la compra directa no está escrito en ERP.Core.");

        public Task<documento> CrearCompraORemision(object ordenResult, EstadoDocumento estado, object saveManager, bool entradaParcial, Action<string> notifyProgress = null) => throw new NotSupportedException("Crear la compra o remisión de la orden no está escrito en ERP.Core.");
    }

    /// <summary>Purchase agreements of suppliers (provart) and the best cost among them.</summary>
    public class PurchaseOrderSupplierUtility
    {
        public PurchaseOrderSupplierUtility(UnitOfWorkEF uow, Func<UnitOfWorkEF> delegateCreateUoW = null)
        {
            UoW = uow ?? throw new ArgumentNullException(nameof(uow));
            DelegateCreateUoW = delegateCreateUoW;
        }

        public UnitOfWorkEF UoW { get; }
        public Func<UnitOfWorkEF> DelegateCreateUoW { get; }

        /// <summary>Adds the agreement (not saved).</summary>
        public provart InsertPurchaseAgreement(provart agreement)
        {
            UoW.DC.Set<provart>().Add(agreement);
            return agreement;
        }

        /// <summary>The current cost of the article becomes the agreement's cost.</summary>
        public void UpdateCurrentCostByPurchaseAgreement(provart agreement)
        {
            var art = UoW.DC.Set<articulo>().FirstOrDefault(a => a.codigo == agreement.articuloID);
            if (art != null) art.ultcosto = agreement.vrcosto;
        }

        /// <summary>Cost of the supplier's agreement for the article in force today (the latest one); null without one.</summary>
        internal decimal? GetAgreementCost(string proveedorID, string articuloID)
        {
            var hoy = DateTime.Today;
            var pa = UoW.DC.Set<provart>().AsNoTracking()
                .Where(p => p.articuloID == articuloID && p.proveedorID == proveedorID && p.activo && p.fechadesde <= hoy && p.fechahasta >= hoy)
                .OrderByDescending(p => p.fechadesde).FirstOrDefault();
            return pa?.vrcosto;
        }

        /// <summary>
        /// For each article, the supplier agreements (of the supplier, when given; only those active and in force
        /// today, when soloVigentes) ordered by cost, cheapest first (the latest first among equal costs).
        /// </summary>
        public async Task<List<ERP.Entities.Results.Article.ProvArtResult>> GetBestProductCostAmongMultipleSupplierAsync(List<string> articulosIDs, string proveedorID = null, bool soloVigentes = true)
        {
            var hoy = DateTime.Today;
            var q = UoW.DC.Set<provart>().AsNoTracking().Where(p => articulosIDs.Contains(p.articuloID));
            if (proveedorID != null) q = q.Where(p => p.proveedorID == proveedorID);
            if (soloVigentes) q = q.Where(p => p.activo && p.fechadesde <= hoy && p.fechahasta >= hoy);
            var rows = await q.ToListAsync();
            return rows.OrderBy(p => p.articuloID).ThenBy(p => p.vrcosto).ThenByDescending(p => p.fechadesde)
                .Select((p, i) => new ERP.Entities.Results.Article.ProvArtResult
                {
                    articuloID = p.articuloID,
                    proveedorID = p.proveedorID,
                    fechadesde = p.fechadesde,
                    vrcosto = p.vrcosto,
                    VrUCompra = p.vrcosto,
                    orden = i + 1,
                }).ToList();
        }
    }
}

namespace ERP.Core
{
    /// <summary>Writes a list to a sheet of an Excel file (columns from the properties).</summary>
    public class SimpleExcelExporter : IDisposable
    {
        private readonly Fennetix.Common.DataIO.Excel.ExcelFileManager manager;

        public SimpleExcelExporter(Stream excelFile, string sheetName)
        {
            SheetName = sheetName;
            manager = new Fennetix.Common.DataIO.Excel.ExcelFileManager(excelFile, sheetName);
        }

        public string SheetName { get; }

        public void Write<T>(List<T> data, string sheetName = null) => manager.Write(data, sheetName ?? SheetName);

        public void Dispose() => manager.Dispose();
    }
}

namespace ERP.Core.IntegrationIO
{
    /// <summary>Excel import and export of lists (one sheet, columns from the properties of the rows).</summary>
    public abstract class ExcelIntegrationManagerBase
    {
        protected ExcelIntegrationManagerBase(UnitOfWorkEF uow, Func<UnitOfWorkEF> createUoW)
        {
            UoW = uow;
            CreateUoW = createUoW;
        }

        public UnitOfWorkEF UoW { get; }
        public Func<UnitOfWorkEF> CreateUoW { get; }

        /// <summary>Problems found by the last import (cell -> problem).</summary>
        public List<string> ErrorValidations { get; } = new List<string>();

        protected void Export<T>(Stream stream, IEnumerable<T> rows, string sheetName)
        {
            using var excel = new Fennetix.Common.DataIO.Excel.ExcelFileManager(stream, sheetName);
            excel.Write(rows.ToList(), sheetName);
        }

        protected async Task<List<T>> Import<T>(Stream stream, string sheetName) where T : new()
        {
            ErrorValidations.Clear();
            using var excel = new Fennetix.Common.DataIO.Excel.ExcelFileManager(stream, sheetName);
            var problems = new Dictionary<string, string>();
            var rows = await excel.Read<T>(problems, sheetName);
            ErrorValidations.AddRange(problems.Select(p => $"{p.Key}: {p.Value}"));
            return rows;
        }
    }

    /// <summary>Goals (metas) by salesperson/article to and from Excel.</summary>
    public class MetaItemIntegrationManager : ExcelIntegrationManagerBase
    {
        public MetaItemIntegrationManager(UnitOfWorkEF uow, Func<UnitOfWorkEF> createUoW) : base(uow, createUoW) { }

        public void ExportFromMetaItemResults(Stream stream, IEnumerable<ERP.DAL.Core.MetaItemResult> rows, bool asTemplate)
            => Export(stream, asTemplate ? new List<ERP.DAL.Core.MetaItemResult>() : rows, "Metas");

        public Task<List<ERP.DAL.Core.MetaItemResult>> ImportAsMetasItemResults(Stream stream) => Import<ERP.DAL.Core.MetaItemResult>(stream, "Metas");
    }

    /// <summary>Sales-route details to and from Excel.</summary>
    public class SalesRouteIntegrationManager : ExcelIntegrationManagerBase
    {
        public SalesRouteIntegrationManager(UnitOfWorkEF uow, Func<UnitOfWorkEF> createUoW) : base(uow, createUoW) { }

        public void ExportFromRutaVenDetResults(Stream stream, List<ERP.Entities.Results.Sales.Route.RutaVenDetResult> rows) => Export(stream, rows, "Rutas");

        /// <summary>Empty template of the route's details (with its customers when asked).</summary>
        public void ExportFromRutaVenDetResultsAsTemplate(Stream stream, object rutaVen, bool withCustomers) => Export(stream, new List<ERP.Entities.Results.Sales.Route.RutaVenDetResult>(), "Rutas");

        public Task<List<ERP.Entities.rutavendet>> ImportAsRutaVenDet(Stream stream) => Import<ERP.Entities.rutavendet>(stream, "Rutas");
    }

    /// <summary>Exogenous tax information formats to Excel.</summary>
    public class TaxManagerIntegrationManager : ExcelIntegrationManagerBase
    {
        public TaxManagerIntegrationManager(UnitOfWorkEF uow, Func<UnitOfWorkEF> createUoW) : base(uow, createUoW) { }

        public void ExportFromTaxFormatResults<T>(Stream stream, IEnumerable<T> rows) => Export(stream, rows, "Formato");
    }

    /// <summary>Credit-bureau reports (DataCrédito, CIFIN) to Excel.</summary>
    public class InfoRiesgoIntegrationManager : ExcelIntegrationManagerBase
    {
        public InfoRiesgoIntegrationManager(UnitOfWorkEF uow, Func<UnitOfWorkEF> createUoW) : base(uow, createUoW) { }

        public void ExportFromDataCreditoResults<T>(Stream stream, IEnumerable<T> rows) => Export(stream, rows, "DataCredito");

        public void ExportFromCifinResults<T>(Stream stream, IEnumerable<T> rows) => Export(stream, rows, "Cifin");
    }
}

namespace ERP.Core.ExportImportData.TaxReports.Colombia.ExogenousInformation
{
    /// <summary>Row of the exogenous-information format 2276 (payments to employees).</summary>
    public class Format2276Excel
    {
        public string TipoDocumento { get; set; }
        public string NumeroIdentificacion { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string PrimerNombre { get; set; }
        public string OtrosNombres { get; set; }
        public string Direccion { get; set; }
        public string Departamento { get; set; }
        public string Municipio { get; set; }
        public string Pais { get; set; }
        public decimal PagosSalarios { get; set; }
        public decimal PagosPrestaciones { get; set; }
        public decimal AportesSalud { get; set; }
        public decimal AportesPension { get; set; }
        public decimal RetencionFuente { get; set; }
    }
}
