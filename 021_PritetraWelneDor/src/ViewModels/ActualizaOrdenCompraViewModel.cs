using ERP.Constants;
using ERP.Constants.PurchaseManagement;
using ERP.Constants.SalesOrderManagement;
using ERP.Core;
using ERP.Core.Purchase;
using ERP.Core.SalesOrderManagement;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
namespace Pritetra.WelneDor.ViewModels;
public class ActualizaOrdenCompraViewModel : Fennetix.Common.Core.BindableUI
{

    public ERPContext OC;
    public UnitOfWorkEF UoW;
    private Func<UnitOfWorkEF> DelegateCreateUoW;
    ERP.Core.PurchaseCompanySettings ParametrosCompra;
    ERP.Core.InventoryCompanySettings ParametrosInventario;
    public PurchaseOrderTypeOperation TypeOperation { get; set; }
    public PurchaseOrderSubModule PurchaseSubModule { get; set; }
    public OrdenCompraViewModel CurrentOrdenCompraVM { get; set; }
    public bool ProcesandoOperacion { get; set; }
    public ActualizaOrdenCompraViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, PurchaseOrderTypeOperation orderTypeOperation, PurchaseOrderSubModule purchaseSubModule)
    {
        Initialize(UoW);
        this.DelegateCreateUoW = delegateCreateUoW;
        this.TypeOperation = orderTypeOperation;
        this.PurchaseSubModule = purchaseSubModule;

    }
    /// <summary>
    /// Company purchase and inventory settings are read once, from the same unit of work the view
    /// model uses.
    /// </summary>
    private void Initialize(UnitOfWorkEF UoW)
    {
        this.UoW = UoW;
        OC = UoW.DC;
        // Obtiene los parametros de la empresa
        ParametrosCompra = new ERP.Core.PurchaseCompanySettings(UoW, null, false);
        ParametrosInventario = new ERP.Core.InventoryCompanySettings(UoW, null, false);
    }
    public async Task LoadOrdenCompraViewModel(int documentoID)
    {
        // Inicializa la orden y todas las ordenes relacionadas (la original y las de la recepción parcial)
        var comprasRelacionadasConPedidoVenta = await new OrdenCompraViewModel().LoadOrdenComprasConUltimoDocYPuedeModificarse(UoW, documentoID);
        // busca que la orden original tenga in ultimo documento
        var ordenCompra = comprasRelacionadasConPedidoVenta.SingleOrDefault(i => i.OrdenCompra.id == documentoID);
        // Without a last document the order is not shown and CurrentOrdenCompraVM stays null.
        var ultimoDocumento = UoW.DocumentoRepo.GetUltimoDocumentoOrdenCompra(documentoID);
        if (ultimoDocumento != null)
        {
            // This dereferences ordenCompra, so documentoID must be among the loaded related
            // orders.
            ordenCompra.UltimoDocumento = ultimoDocumento;

            // Set before the lines are loaded: each line's sales lines are looked up by this
            // order's supplier.
            CurrentOrdenCompraVM = ordenCompra;

            foreach (var itComprarVM in ordenCompra.ItartsOrdenCompraVM)
                await LoadItPedidoVentaViewModels(itComprarVM);
        }
        else
        {
            CurrentOrdenCompraVM = null;
        }
    }

    public async Task LoadItPedidoVentaViewModels(ItartOrdenCompraViewModel itcompraVM)
    {
        var itslistVM = new List<ItartPedidoVentaViewModel>();
        // obtiene los pedidos de venta relacionados
        var pedidosRelacionados = new List<ItartPedidoVentaViewModel>();

        var itartsID = UoW.ItArtRepo.GetItArtDescripcionPadreID(itcompraVM.id,
                                                    fkDocTypeIDPadre: (int)DocTypeEnum.PedidoVenta);
        if (itartsID != null)
        {
            var listArt = await
            new ItartPedidoVentaViewModel().LoadItartsPedidoVentaVMs(itartsID);
            pedidosRelacionados.AddRange(listArt);
        }

        // obtiene los demas pedidos de venta que no esten relacionados con esta orden de compra
        var fkTercero = CurrentOrdenCompraVM.OrdenCompra.terceroID1;
        var listItartsVentasDisponibles = await
         new ItartPedidoVentaViewModel().LoadItartVentasDisponiblesToCompra(UoW, fkTercero);

        // Recorre los pedidos removiendo el que ya está relacionado con la orden
        foreach (var disponible in listItartsVentasDisponibles)
        {
            // si no está en la lista Seleccionada también se le adiciona
            if (pedidosRelacionados.SingleOrDefault(it => it.id == disponible.id) == null)
                itslistVM.Add(disponible);
        }

        // adiciona los pedidos elegidos
        itslistVM.AddRange(pedidosRelacionados);
        // Carga el modelo en la interface 
        itcompraVM.ItartsPedidoVentaVMs.Clear();
        // The list is rebuilt in place and ordered by line id so the grid order is stable.
        foreach (var itVM in itslistVM.OrderBy(it => it.It.id)) itcompraVM.ItartsPedidoVentaVMs.Add(itVM);
    }
    public async Task SplitPurchaseCommand()
    {
        // The flag is set but never cleared in this method.
        ProcesandoOperacion = true;
        // No es necesario chequear los cambios en ItartsPedidoVentaVM porque no se han cambiado las cantidades, unicamente los checks del pedido de venta sel

        var estado = EstadoDocumento.Activo;
        var order = CurrentOrdenCompraVM.OrdenCompra;
        // For Transformar the moved lines keep the order's own state. Anular and ModificarKardex
        // mark them annulled. The state is unused by the receive operation.
        switch (TypeOperation)
        {
            case PurchaseOrderTypeOperation.Anular:
                estado = EstadoDocumento.Anulado;
                break;
            case PurchaseOrderTypeOperation.Transformar:
                estado = (EstadoDocumento)order.estado;
                break;
            case PurchaseOrderTypeOperation.ModificarKardex:
                estado = EstadoDocumento.Anulado;
                break;
        }
        // Only lines with a positive withdraw quantity are moved. Each one keeps the selection and
        // state of every related sales line.
        var todosItartsRetiraCantDev = CurrentOrdenCompraVM.ItartsOrdenCompraVM.Where(i => i.cantidadretira > 0)
            .Select(i => new ItartCompraCantRetira
            {
                Id = i.id,
                ArticuloID = i.articuloID,
                Nomarticulo = i.nomarticulo,
                Cantidadretira = (decimal)i.cantidadretira,
                Estado = (EstadoDocumento)i.It.estado,
                ItartPedidoRelasARetirar = i.ItartsPedidoVentaVMs.Select(i2 => new ItartCompraCantRetira.ItartPedidoVentaRelacionado
                {
                    Seleccionado = i2.sel,
                    Id = i2.id,
                    Estado = (EstadoDocumento)i2.It.estado
                }).ToList()
            }).ToList();
        // itarts de otros costos que están relacionados con items de la orden de compra que tienen cantidad retira
        foreach (var itordVM in CurrentOrdenCompraVM.ItartsOrdenCompraVM)
        {
            // Only regular lines with a quantity to withdraw pull in the other-costs line that
            // matches their order as parent and their article. SingleOrDefault throws if more than
            // one cost line matches.
            if (itordVM.cantidadretira > 0 && !itordVM.OtrosCostos)
            {
                var itordenCostosAsociados = CurrentOrdenCompraVM.ItartsOrdenCompraVM.Where(t =>
                t.OtrosCostos && t.OrdenPadre == itordVM.orden &&
                t.articuloID == itordVM.articuloID).SingleOrDefault();
                // Setting sel marks the cost line as handled, so it is added to the withdraw list
                // at most once even if several lines point to it.
                if (itordenCostosAsociados != null && !itordenCostosAsociados.sel)
                {
                    itordenCostosAsociados.sel = true;
                    todosItartsRetiraCantDev.Add(new ItartCompraCantRetira
                    {
                        Id = itordenCostosAsociados.id,
                        ArticuloID = itordenCostosAsociados.articuloID,
                        Nomarticulo = itordenCostosAsociados.nomarticulo,
                        Cantidadretira = (decimal)itordenCostosAsociados.cantidadretira,
                        Estado = (EstadoDocumento)itordenCostosAsociados.It.estado,
                        ItartPedidoRelasARetirar = itordenCostosAsociados.ItartsPedidoVentaVMs.Select(i2 => new ItartCompraCantRetira.ItartPedidoVentaRelacionado
                        {
                            Seleccionado = i2.sel,
                            Id = i2.id,
                            Estado = (EstadoDocumento)i2.It.estado
                        }).ToList()
                    });
                }
            }
        }
        // Passed as a factory so the manager can build a save manager for each document it
        // creates.
        static IDocSaveManager CreateDocSaveManager(UnitOfWorkEF uowInput, documento docImput) =>
            new DocSaveManager(uowInput, docImput);

        var purchaseOrderManager = new PurchaseOrderManagement(this.PurchaseSubModule, this.TypeOperation, UoW, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
        // Forwards progress to any subscriber, and does nothing when no one is subscribed.
        Action<string> SendProgress = (string message) => NotifyProgress?.Invoke(message);
        // All three move operations share one call and differ only in the state computed above.
        switch (TypeOperation)
        {
            case PurchaseOrderTypeOperation.Anular:
            case PurchaseOrderTypeOperation.Transformar:
            case PurchaseOrderTypeOperation.ModificarKardex:
                await purchaseOrderManager.MoveItemsToNewOrder(order, estado,
                            CurrentOrdenCompraVM.ProveedorNuevo?.id, todosItartsRetiraCantDev,
                            CreateDocSaveManager, SendProgress);
                break;

            // Receives the remaining items and leaves the related sales orders active instead of
            // moving lines.
            case PurchaseOrderTypeOperation.RecepcionarItemsRestantesYHabilitarParaVentas:
                await purchaseOrderManager.RemoveItemsFromTheOrderAndLeaveActiveSalesOrders(
                    CurrentOrdenCompraVM.OrdenCompra, todosItartsRetiraCantDev, CreateDocSaveManager,
                    SendProgress);
                break;
        }
    }
    /// <summary>
    /// Actualiza las relaciones del item de la orden con los pedidos de venta y devuelve la cantidad a retirar
    /// </summary>
    public decimal ActualizarDatosExtraItartOrdenCompraVM(ItartOrdenCompraViewModel itOrdenCompraVM)
    {
        // Actualiza los pedidos relacionados con la orden para cada item de la orden

        // Actualiza la cantidad a Retirar de la OrdenDeCompra
        decimal cantidadRetirar = 0;
        var itpedidoToDetete = itOrdenCompraVM.It.itordcomprarelaitpedidos_itordcompraID.ToList();
        // borra todos los ItOrdCompraRelaItPedido
        foreach (var item in itpedidoToDetete)
        {
            // busca si el pedido de venta no está almacenado dentro de la lista de pedidos de venta 
            var vm = itOrdenCompraVM.ItartsPedidoVentaVMs.SingleOrDefault(t => t.It.id == item.itpedID);
            // si no esta no aparece en la grilla y no se puede retirar de la lista
            // si si aparece en la grilla comprueba que si esté seleccionado para que se remueva de la lista
            if (vm == null || vm.sel)
            {

                // Recupera el itcompraNueva y cambia la relación
                var itPedidoVenta = UoW.ItPedRelaDocCediRepo.GetItPedRelaDocCedi(item.itpedID);
                // Both the navigation and the key are cleared so the sales line no longer points
                // to this purchase line.
                itPedidoVenta.itordcompra = null;
                itPedidoVenta.itordcompraID = null;

                // Busca si existe algun item hijo del C:D:E que apunte a la orden y lo des relaciona
                var itOrdenCompra = UoW.DC.itart;
                var itpadre = UoW.DC.itart;

                // Joins each child line to the parent with the same document and an order equal to
                // the child's parent order. The child is the sales line being released, and its
                // parent loses the purchase link too.
                var itParentChildRelationShip =
                    (from itpadre_it in itpadre
                     join ithijo_it in itOrdenCompra on new { itpadre_it.documentID, itpadre_it.orden } equals new { ithijo_it.documentID, orden = (int)ithijo_it.ordenpadre }
                     select new
                     {
                         itpadre = itpadre_it,
                         ithijo = ithijo_it
                     })
                     .Where(h => h.ithijo.id == item.itpedID && h.ithijo.ordenpadre != null)
                     .Select(it => new { it.itpadre.id, it.itpadre.documentID, ordenHijo = it.ithijo.orden })
                     .SingleOrDefault();

                if (itParentChildRelationShip != null)
                {
                    var itPedidoVentaHijo = UoW.ItPedRelaDocCediRepo.GetItPedRelaDocCedi(itParentChildRelationShip.id);
                    itPedidoVentaHijo.itordcompra = null;
                    itPedidoVentaHijo.itordcompraID = null;
                }

                // remueve fiscamente el item Actual de la orden de despacho
                itOrdenCompraVM.It.itordcomprarelaitpedidos_itordcompraID.Remove(item);
                UoW.ItOrdCompraRelaItPedidoRepo.Remove(item);
            }
        }
        // obtiene los id unicamente de la lista Actual de pedidos
        var idItpedidoLista = new HashSet<int>(itOrdenCompraVM.It.itordcomprarelaitpedidos_itordcompraID.Select(t => t.itpedID));
        // recorre grilla para actualizar datos
        foreach (var itpedidoVM in itOrdenCompraVM.ItartsPedidoVentaVMs)
        {
            // Selected lines add their quantity, so the withdraw quantity is the sum of the
            // selected lines. For example, two selected lines of 3 and 5 give 8, and none gives 0.
            if (itpedidoVM.sel)
            {
                // si esta marcado hay que adicionar la cantidad al retiro y verificar las relaciones
                cantidadRetirar += itpedidoVM.cantidadpres;
            }
            else // no está marcado para su eliminacion
            {
                // busca si no está en la lista para adicionarlo
                if (!idItpedidoLista.Contains(itpedidoVM.id))
                {
                    var it = UoW.ItPedRelaDocCediRepo.GetItPedRelaDocCedi(itpedidoVM.id);
                    // The new relation and both sides of the sales line link are set together, so
                    // they stay consistent before saving.
                    itOrdenCompraVM.It.itordcomprarelaitpedidos_itordcompraID.Add(new itordcomprarelaitpedido { itpedID = itpedidoVM.id, });
                    it.itordcompra = itOrdenCompraVM.It;
                    it.itordcompraID = itOrdenCompraVM.id;
                }
            }
        }
        return cantidadRetirar;
    }
    /// <summary>
    /// Llama al comando actualiza las cantidades de retirar de acuerdo con las cantidades de pedidos de venta
    /// </summary>
    /// <param name="itOrdenCompraVM"></param>
    public void ComandoRecalculeCantidadRetira(ItartOrdenCompraViewModel itOrdenCompraVM)
    {
        var cantidadRetirar = ActualizarDatosExtraItartOrdenCompraVM(itOrdenCompraVM);
        // A manual recalculation turns off automatic selection before the new quantity is stored.
        itOrdenCompraVM.SeleccionAutoItartPedidoVenta = false;
        itOrdenCompraVM.cantidadretira = cantidadRetirar;
    }
    public delegate void NotifyProgressEventHandler(string message);
    public event NotifyProgressEventHandler NotifyProgress;
    private void SendProgress(string message)
    {
        NotifyProgress?.Invoke(message);
    }
}
