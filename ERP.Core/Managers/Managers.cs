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

        /// <summary>Saves the builder's document through the save manager the caller creates (the unit of work when none).</summary>
        internal static async Task Guardar(UnitOfWorkEF uow, DocumentBuilderBase builder, CreateDocSaveManager createDocSaveManager)
        {
            if (createDocSaveManager != null) await builder.SaveDocumentAsync(createDocSaveManager(uow, builder.Documento));
            else await builder.SaveAsync(false);
        }

        private async Task<documento> CargarOrden(int id)
            => await UoW.DC.Set<documento>().Include(d => d.tipodoc).Include(d => d.itarts).FirstOrDefaultAsync(d => d.id == id)
               ?? throw new Exceptions.ValidationException($"No existe la orden de compra {id}.");

        /// <summary>
        /// Joins the orders (or purchases) into the first one: all must be of the same type and supplier and not
        /// cancelled; the items of the others move, with their sales-order relations, to the first, whose totals
        /// are recalculated; the others are left cancelled (Anulado) without items. Each is saved through the save manager.
        /// </summary>
        public async Task GroupPurchaseOrders(List<int> ordenesIds, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
        {
            var ids = (ordenesIds ?? new List<int>()).Distinct().ToList();
            if (ids.Count < 2) throw new Exceptions.ValidationException("Seleccione al menos dos órdenes para agrupar.");
            var ordenes = new List<documento>();
            foreach (var id in ids) ordenes.Add(await CargarOrden(id));
            var destino = ordenes[0];
            foreach (var o in ordenes)
            {
                if (o.anulado) throw new Exceptions.ValidationException($"La orden {o.tipo}-{o.numero} está anulada.");
                if (o.tipo != destino.tipo) throw new Exceptions.ValidationException($"La orden {o.tipo}-{o.numero} no es del tipo {destino.tipo}.");
                if (o.terceroID1 != destino.terceroID1) throw new Exceptions.ValidationException($"La orden {o.tipo}-{o.numero} es de otro proveedor.");
            }
            var builder = new DocCompra(destino, UoW, DelegateCreateUoW);
            int orden = builder.Itarts.Any() ? builder.Itarts.Max(i => i.orden) : 0;
            foreach (var o in ordenes.Skip(1))
            {
                notifyProgress?.Invoke($"Agrupando {o.tipo}-{o.numero} en {destino.tipo}-{destino.numero}");
                var ordenBase = orden;
                foreach (var it in o.itarts.OrderBy(i => i.orden).ToList())
                {
                    o.itarts.Remove(it);
                    it.orden += ordenBase;
                    if (it.ordenpadre.HasValue) it.ordenpadre += ordenBase;
                    it.documentID = destino.id;
                    builder.AdicionarItart(it, false);
                    orden = Math.Max(orden, it.orden);
                }
                var anulada = new DocCompra(o, UoW, DelegateCreateUoW);
                o.anulado = true;
                WorkFlowHelper.ChangeStatusDocument(UoW.DC, o, EstadoDocumento.Anulado, UoW.CurrentUser, $"Agrupada en {destino.tipo}-{destino.numero}");
                anulada.CalculoVertical();
                await Guardar(UoW, anulada, createDocSaveManager);
            }
            builder.CalculoVertical();
            await Guardar(UoW, builder, createDocSaveManager);
        }

        /// <summary>
        /// The order given by type and number changes its way of delivery: to the warehouse (convertirEnBodega) it is
        /// no longer direct dispatch, otherwise it becomes direct dispatch; its items follow. Saved through the save manager.
        /// </summary>
        public async Task SwitchDeliveryMethodPurchaseOrder(bool convertirEnBodega, string tipo, string numero, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
        {
            var id = await UoW.DC.Set<documento>().Where(d => d.tipo == tipo && d.numero == numero && !d.anulado).Select(d => d.id).FirstOrDefaultAsync();
            if (id == 0) throw new Exceptions.ValidationException($"No existe la orden de compra {tipo}-{numero}.");
            var orden = await CargarOrden(id);
            bool directo = !convertirEnBodega;
            notifyProgress?.Invoke($"{tipo}-{numero}: {(directo ? "despacho directo" : "entrega en bodega")}");
            orden.despachodirecto = directo;
            foreach (var it in orden.itarts) it.despachodirecto = directo;
            await Guardar(UoW, new DocCompra(orden, UoW, DelegateCreateUoW), createDocSaveManager);
        }

        /// <summary>
        /// Takes the quantities to withdraw out of the order's items into a new order of the same type, for the new
        /// supplier (the same one when none), whose lines take the given state; the sales-order items selected for a
        /// withdrawn line are tied to its new line instead. Both orders are saved through the save manager.
        /// </summary>
        public async Task MoveItemsToNewOrder(documento orden, EstadoDocumento estado, string proveedorNuevo, IEnumerable<ItartCompraCantRetira> items, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
        {
            if (orden == null) throw new ArgumentNullException(nameof(orden));
            var retiros = (items ?? Enumerable.Empty<ItartCompraCantRetira>()).Where(i => i.Cantidadretira > 0).ToList();
            if (!retiros.Any()) return;
            var original = await CargarOrden(orden.id);
            var builderOriginal = new DocCompra(original, UoW, DelegateCreateUoW);
            var nueva = new DocCompra(UoW, original.tipo, Environment.MachineName, DelegateCreateUoW);
            var proveedorID = string.IsNullOrEmpty(proveedorNuevo) ? original.terceroID1 : proveedorNuevo;
            nueva.SetProveedor(UoW.DC.Set<tercero>().FirstOrDefault(t => t.id == proveedorID));
            nueva.Documento.terceroID1 = proveedorID;
            nueva.Documento.bodegaID = original.bodegaID;
            nueva.Documento.ccostoID = original.ccostoID;
            nueva.Documento.despachodirecto = original.despachodirecto;
            nueva.Documento.observac = $"Retirado de {original.tipo}-{original.numero}";
            var relaciones = new List<(itart nuevo, List<int> pedidos)>();
            foreach (var r in retiros)
            {
                var it = original.itarts.FirstOrDefault(i => i.id == r.Id) ?? throw new Exceptions.ValidationException($"El ítem {r.Id} no es de la orden {original.tipo}-{original.numero}.");
                var retira = Math.Min(r.Cantidadretira, it.cantidadpres);
                notifyProgress?.Invoke($"Retirando {retira} de {it.articuloID}");
                var copia = ERP.Core.DocumentCloneHelper.GetClonedItart(it, UoW, true).ItartsClonados.Single();
                copia.itartrID = it.id;
                copia.cantidadpres = retira;
                copia.cantcruza = null;
                copia.cruzado = false;
                nueva.AdicionarItart(copia, false);
                await WorkFlowHelper.ChangeStatusItart(UoW.DC, nueva.Documento, copia, estado, UoW.CurrentUser, $"Retirado de {original.tipo}-{original.numero}");
                builderOriginal.SetCantidadPres(it.cantidadpres - retira, it);
                relaciones.Add((copia, r.ItartPedidoRelasARetirar.Where(p => p.Seleccionado).Select(p => p.Id).ToList()));
            }
            nueva.CalculoVertical();
            builderOriginal.CalculoVertical();
            await Guardar(UoW, nueva, createDocSaveManager);
            foreach (var (nuevo, pedidos) in relaciones.Where(x => x.pedidos.Any()))
            {
                var rels = await UoW.DC.Set<itordcomprarelaitpedido>().Where(x => pedidos.Contains(x.itpedID) && x.itordcompraID == nuevo.itartrID).ToListAsync();
                foreach (var rel in rels) rel.itordcompraID = nuevo.id;
            }
            await Guardar(UoW, builderOriginal, createDocSaveManager);
        }

        /// <summary>
        /// Takes the quantities to withdraw out of the order's items (the rest stays to be received) and frees the
        /// sales-order items selected for each withdrawn line: their tie to the order line goes and they are active
        /// again, to be sold or supplied otherwise. The order is saved through the save manager.
        /// </summary>
        public async Task RemoveItemsFromTheOrderAndLeaveActiveSalesOrders(documento orden, IEnumerable<ItartCompraCantRetira> items, CreateDocSaveManager createDocSaveManager, Action<string> notifyProgress = null)
        {
            if (orden == null) throw new ArgumentNullException(nameof(orden));
            var retiros = (items ?? Enumerable.Empty<ItartCompraCantRetira>()).Where(i => i.Cantidadretira > 0).ToList();
            if (!retiros.Any()) return;
            var original = await CargarOrden(orden.id);
            var builder = new DocCompra(original, UoW, DelegateCreateUoW);
            foreach (var r in retiros)
            {
                var it = original.itarts.FirstOrDefault(i => i.id == r.Id) ?? throw new Exceptions.ValidationException($"El ítem {r.Id} no es de la orden {original.tipo}-{original.numero}.");
                var retira = Math.Min(r.Cantidadretira, it.cantidadpres);
                notifyProgress?.Invoke($"Retirando {retira} de {it.articuloID}");
                builder.SetCantidadPres(it.cantidadpres - retira, it);
                var pedidos = r.ItartPedidoRelasARetirar.Where(p => p.Seleccionado).Select(p => p.Id).ToList();
                if (!pedidos.Any()) continue;
                var rels = await UoW.DC.Set<itordcomprarelaitpedido>().Where(x => x.itordcompraID == it.id && pedidos.Contains(x.itpedID)).ToListAsync();
                UoW.DC.Set<itordcomprarelaitpedido>().RemoveRange(rels);
                var itsPedido = await UoW.DC.Set<itart>().Include(i => i.documento).Where(i => pedidos.Contains(i.id)).ToListAsync();
                foreach (var itp in itsPedido)
                    await WorkFlowHelper.ChangeStatusItart(UoW.DC, itp.documento, itp, EstadoDocumento.Activo, UoW.CurrentUser, $"Liberado de la orden de compra {original.tipo}-{original.numero}");
            }
            builder.CalculoVertical();
            await Guardar(UoW, builder, createDocSaveManager);
        }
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

        /// <summary>
        /// The sales-order items tied to the purchase-order item (itordcomprarelaitpedido), as results with the id of
        /// the dispatch-remission item that already dispatched each (ItRemiDespachoID: a live remission item copied
        /// from it); loaded once unless CargadosItartsPedidoVentaRelacionados is reset.
        /// </summary>
        public async Task LoadItPedidoVentaResults(ERP.Entities.Results.Purchase.ItartOrdenCompraResult itartOrdenCompraResult)
        {
            if (itartOrdenCompraResult == null) throw new ArgumentNullException(nameof(itartOrdenCompraResult));
            if (itartOrdenCompraResult.CargadosItartsPedidoVentaRelacionados) return;
            var ids = await GetSalesOrderItemsIdsRelatedToPurchaseOrder(itartOrdenCompraResult.id);
            var its = await UoW.DC.Set<itart>().AsNoTracking().Include(i => i.documento).Where(i => ids.Contains(i.id)).ToListAsync();
            var results = its.ToItartPedidoVentaResults(UoW.DC, false);
            var claseRemision = ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo;
            var remisiones = await (from r in UoW.DC.Set<itart>()
                                    join d in UoW.DC.Set<documento>() on r.documentID equals d.id
                                    join t in UoW.DC.Set<tipodoc>() on d.tipo equals t.codigo
                                    where r.itartrID != null && ids.Contains(r.itartrID.Value) && !d.anulado && t.clasedoc == claseRemision
                                    select new { r.id, origen = r.itartrID.Value }).ToListAsync();
            foreach (var r in results)
                r.ItRemiDespachoID = remisiones.Where(x => x.origen == r.id).Select(x => (int?)x.id).FirstOrDefault();
            itartOrdenCompraResult.ItartsPedidoVentaResults = results;
            itartOrdenCompraResult.CargadosItartsPedidoVentaRelacionados = true;
        }

        /// <summary>The received direct purchase (and its items) takes the state (e.g. Completado); saved through the unit of work.</summary>
        public async Task CompletarCompraDirectaEnProceso(ERP.Entities.Results.Purchase.OrdenCompraResult ordenCompraResult, EstadoDocumento estado, Action<string> notifyProgress = null)
        {
            if (ordenCompraResult == null) throw new ArgumentNullException(nameof(ordenCompraResult));
            var doc = await UoW.DC.Set<documento>().Include(d => d.itarts).FirstOrDefaultAsync(d => d.id == ordenCompraResult.documentoID)
                      ?? throw new Exceptions.ValidationException($"No existe la compra {ordenCompraResult.documentoID}.");
            notifyProgress?.Invoke($"{doc.tipo}-{doc.numero}: {estado}");
            foreach (var it in doc.itarts) await WorkFlowHelper.ChangeStatusItart(UoW.DC, doc, it, estado, UoW.CurrentUser);
            WorkFlowHelper.ChangeStatusDocument(UoW.DC, doc, estado, UoW.CurrentUser);
            await UoW.SaveAsync();
            ordenCompraResult.Estado = estado;
        }

        /// <summary>
        /// Receives the order: a purchase (a document type of class Compras, the order's data area first) or, when the
        /// company has no purchase type, a receipt remission (RemisionRecepcionOrdenDeCompra) with the order's supplier,
        /// warehouse, cost centre and delivery, and one line per order item still to receive (with entradaParcial only
        /// the selected items) for what is left of it (quantity less what was crossed); each line refers to its order
        /// line (itartrID). The order lines add what was received to their crossed quantity (cruzado when complete) and
        /// take the state; the order takes it when all its lines are crossed. The new document is saved through the save
        /// manager and returned; null when nothing was left to receive.
        /// </summary>
        public async Task<documento> CrearCompraORemision(ERP.Entities.Results.Purchase.OrdenCompraResult ordenResult, EstadoDocumento estado, PurchaseOrderManagement.CreateDocSaveManager saveManager, bool entradaParcial, Action<string> notifyProgress = null)
        {
            if (ordenResult == null) throw new ArgumentNullException(nameof(ordenResult));
            var orden = await UoW.DC.Set<documento>().Include(d => d.itarts).FirstOrDefaultAsync(d => d.id == ordenResult.documentoID)
                        ?? throw new Exceptions.ValidationException($"No existe la orden de compra {ordenResult.documentoID}.");
            if (orden.anulado) throw new Exceptions.ValidationException($"La orden {orden.tipo}-{orden.numero} está anulada.");
            var seleccion = ordenResult.ItartsOrdenCompraResults.Where(i => i.Sel).Select(i => i.id).ToList();
            var items = orden.itarts.Where(i => !entradaParcial || seleccion.Contains(i.id))
                .Where(i => i.cantidadpres - i.cantcruza.GetValueOrDefault() > 0).OrderBy(i => i.orden).ToList();
            if (!items.Any()) return null;

            var tipos = await UoW.DC.Set<tipodoc>().AsNoTracking()
                .Where(t => t.clasedoc == ClasesComprobante.Compras.Codigo || t.clasedoc == ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo).ToListAsync();
            var tipo = tipos.OrderBy(t => t.clasedoc == ClasesComprobante.Compras.Codigo ? 0 : 1).ThenBy(t => t.areadatosID == orden.areadatosID ? 0 : 1).ThenBy(t => t.codigo).FirstOrDefault()
                       ?? throw new Exceptions.ValidationException("No hay un tipo de documento de compras ni de remisión de recepción de órdenes de compra.");
            notifyProgress?.Invoke($"Recibiendo {orden.tipo}-{orden.numero} en {tipo.codigo}");

            var compra = new DocCompra(UoW, tipo.codigo, Environment.MachineName, DelegateCreateUoW);
            compra.Documento.terceroID1 = orden.terceroID1;
            compra.Documento.bodegaID = orden.bodegaID ?? compra.Documento.bodegaID;
            compra.Documento.ccostoID = orden.ccostoID ?? compra.Documento.ccostoID;
            compra.Documento.despachodirecto = orden.despachodirecto;
            compra.Documento.docrela1ID = orden.id;
            compra.Documento.observac = $"Recepción de {orden.tipo}-{orden.numero}";
            foreach (var it in items)
            {
                var recibe = it.cantidadpres - it.cantcruza.GetValueOrDefault();
                var linea = DocumentCloneHelper.GetClonedItart(it, UoW, true).ItartsClonados.Single();
                linea.itartrID = it.id;
                linea.cantidadpres = recibe;
                linea.cantcruza = null;
                linea.cruzado = false;
                compra.AdicionarItart(linea, false);
                await WorkFlowHelper.ChangeStatusItart(UoW.DC, compra.Documento, linea, EstadoDocumento.Activo, UoW.CurrentUser, $"Recibido de {orden.tipo}-{orden.numero}");

                it.cantcruza = it.cantcruza.GetValueOrDefault() + recibe;
                it.cruzado = it.cantcruza >= it.cantidadpres;
                await WorkFlowHelper.ChangeStatusItart(UoW.DC, orden, it, estado, UoW.CurrentUser, $"Recibido en {tipo.codigo}");
            }
            compra.CalculoVertical();
            await PurchaseOrderManagement.Guardar(UoW, compra, saveManager);
            if (orden.itarts.All(i => i.cruzado == true || i.cantidadpres == 0))
                WorkFlowHelper.ChangeStatusDocument(UoW.DC, orden, estado, UoW.CurrentUser, $"Recibida en {compra.Documento.tipo}-{compra.Documento.numero}");
            await UoW.SaveAsync();
            return compra.Documento;
        }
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
