/*
 * Prepares and saves the reception of purchase orders. Both start commands first read the order's
 * process state from the database and refuse any document that is not processed. They then fill in
 * the quantity to receive on each line of CurrentOrdenCompraVM. The warehouse path uses either the
 * sales-order lines tied to the line or the ordered quantity. The direct-purchase path keeps only
 * lines that match a supplier document number. ComandoFinalizarActualizacionRecepcion checks every
 * order in OrdenesCompraVMs, copies header fields and line quantities onto the tracked entities,
 * and saves them all through DC in one call.
 */
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.Constants.PurchaseManagement;
using ERP.Core;
using ERP.Core.Exceptions;
using ERP.Core.Purchase;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Pritetra.WelneDor.ViewModels
{
    public partial class RecepcionOrdenCompraViewModel : BindableUI, IDisposable
    {
        #region PROPIEDADES

        /// <summary>
        /// DC is taken from the unit of work. The entity-state check in
        /// ComandoRecalculeCantidadRecibidaDespachoDirecto and the final SaveChangesAsync both work
        /// on this context, so it must be the one tracking the order entities.
        /// </summary>
        public ERPContext DC;
        public UnitOfWorkEF UoW;
        Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Backing list read by Dispose and, through OrdenesCompraVMs, by the final save loop; only
        /// Dispose checks it for null.
        /// </summary>
        List<OrdenCompraViewModel> _OrdenesCompraVMs;

        /// <summary>
        /// Every start command dereferences this without a null check, so it must be set before
        /// they run.
        /// </summary>
        public OrdenCompraViewModel CurrentOrdenCompraVM { get; set; }
        private PurchaseCompanySettings ParametrosCompra;
        private InventoryCompanySettings ParametrosInventario;
        public List<OrdenCompraViewModel> OrdenesCompraVMs
        {
            get
            {
                return _OrdenesCompraVMs;
            }
        }

        public bool ProcesandoOperacion { get; set; }
        public List<enumeracion> ClasesDocsRecepcionOrdenCompra { get; set; }

        public PurchaseOrderSubModule PurchaseSubModule { get; set; }

        PurchaseReceiptManagement PurchaseReceiptManagement { get; set; }
        #endregion

        /// <summary>
        /// Initialize runs first. The submodule, unit-of-work factory and company settings are
        /// assigned to their members only after it returns.
        /// </summary>
        public RecepcionOrdenCompraViewModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW
                                                , PurchaseOrderSubModule purchaseSubModule
                                                , PurchaseCompanySettings parametrosCompra
                                                , InventoryCompanySettings parametrosInventario
                                                )
        {
            Initialize(UoW);
            this.DelegateCreateUoW = delegateCreateUoW;
            this.PurchaseSubModule = purchaseSubModule;
            this.ParametrosCompra = parametrosCompra;
            this.ParametrosInventario = parametrosInventario;
        }

        /// <summary>
        /// Binds the context to the given unit of work, builds the reception document class options
        /// from ConstantsHelper (enum key as idenum, text as descripcion) and creates
        /// PurchaseReceiptManagement.
        /// </summary>
        void Initialize(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            DC = UoW.DC;

            ClasesDocsRecepcionOrdenCompra = ConstantsHelper.GetDiccionario<ClaseDocRecepcionOrdenCompra>()
                                            .Select(t => new enumeracion { idenum = (int)t.Key, descripcion = t.Value }).ToList();

            PurchaseReceiptManagement = new PurchaseReceiptManagement(this.PurchaseSubModule, null
                                                                        , UoW, DelegateCreateUoW, ParametrosCompra, ParametrosInventario);
        }

        /// <summary>
        /// Disposes each order's document builder when present; the list itself and the unit of
        /// work are left alone.
        /// </summary>
        public void Dispose()
        {
            if (_OrdenesCompraVMs != null)
            {
                foreach (var ordenCompraVM in _OrdenesCompraVMs)
                {
                    ordenCompraVM.PurchaseBuilDoc?.Dispose();
                }
            }
        }
        #region COMANDOS

        /// <summary>
        /// Permite inicializar la cantidad para recepción sugerida para una orden compra por bodega.
        /// </summary>
        public async Task ComandoIniciarRecepcionCompraBodega()
        {
            // SingleOrDefaultAsync yields 0 when no document has this id, and that 0 then goes
            // through the same processed-state check.
            int estadoProcesoSistema = await DC.documento.Where(d => d.id == this.CurrentOrdenCompraVM.documentoID).Select(d => d.estadoproceso).SingleOrDefaultAsync();
            if(estadoProcesoSistema != (short)EstadoProcesoSistema.Procesado)
            {
                throw new ApplicationException("El documento no está procesado. El estado actual es " + Enum.GetName(typeof(EstadoProcesoSistema), estadoProcesoSistema));
            }

            // Order lines are matched to their view models by id; a line with no view model gets
            // no suggestion.
            foreach (var it in this.CurrentOrdenCompraVM.OrdenCompra.itarts)
            {
                var itCompraVM = this.CurrentOrdenCompraVM.ItartsOrdenCompraVM.SingleOrDefault(t => t.id == it.id);
                if (itCompraVM != null)
                {
                    //Solo si no se recibe en esta orden de compra, buscar bajo criterios
                    if (it.cantidadrecibe.GetValueOrDefault() == 0)
                    {
                        //si hay un valor para el numero externo entonces hay que poner solo la sugerencia de recepción dependendiendo del numero externo para las remisiones despacho del pedido
                        if (!string.IsNullOrEmpty(CurrentOrdenCompraVM.numeroexterno))
                        {
                            // Only sales-order lines with no EDI relation, or whose relation has
                            // no dispatch remission, are summed. For example, tied lines of 5, 3
                            // and 2, where the 3 already has a dispatch remission, give 7.
                            await LoadItPedidoVentaViewModels(itCompraVM);
                            var cantidadRecibirEnOrdenCompra = itCompraVM.ItartsPedidoVentaVMs.Where(t => t.It.itpedreladoccedi == null || t.It.itpedreladoccedi.itremidespID == null)
                                                                .Sum(t => t.cantidadpres);
                            itCompraVM.cantidadrecibe = cantidadRecibirEnOrdenCompra;
                        }
                        //Inicializa la cantidad de recepción con la cantidad pedida menos las cruzadas
                        else
                        {
                            // Example: 10 ordered and 4 crossed gives 6; a null crossed quantity
                            // counts as 0.
                            itCompraVM.cantidadrecibe = it.cantidadpres - it.cantcruza.GetValueOrDefault();
                        }
                    }

                    itCompraVM.CantidadRecibeSugerida = it.cantidadrecibe.GetValueOrDefault();
                }
            }

            // The reception date defaults to today with no time part, and only when it is empty,
            // so a date already chosen is kept.
            if (!CurrentOrdenCompraVM.FechaRecepcion.HasValue)
            {
                CurrentOrdenCompraVM.FechaRecepcion = DateTime.Now.Date;
            }
        }

        /// <summary>
        /// Loads into the order line the sales-order lines tied to it, ordered by line id, and marks
        /// them loaded so each order line is loaded once. Unlike the order update screen, sales-order
        /// lines not tied to this order are not offered here: reception only follows what was ordered.
        /// </summary>
        public async Task LoadItPedidoVentaViewModels(ItartOrdenCompraViewModel itcompraVM)
        {
            var relacionados = new List<ItartPedidoVentaViewModel>();
            // Looks up the ids of the lines whose parent document is a sales order; a null result
            // leaves the list empty.
            var itartsID = UoW.ItArtRepo.GetItArtDescripcionPadreID(itcompraVM.id, fkDocTypeIDPadre: (int)ERP.Constants.SalesOrderManagement.DocTypeEnum.PedidoVenta);
            if (itartsID != null)
                relacionados.AddRange(await new ItartPedidoVentaViewModel().LoadItartsPedidoVentaVMs(itartsID));
            // Clearing before refilling keeps a reload from duplicating lines.
            itcompraVM.ItartsPedidoVentaVMs.Clear();
            foreach (var itPedidoVentaVM in relacionados.OrderBy(it => it.It.id))
                itcompraVM.ItartsPedidoVentaVMs.Add(itPedidoVentaVM);
            itcompraVM.CargadosItartsPedidoVentaVM = true;
        }

        /// <summary>
        /// Sets the order up as a direct purchase for the given supplier document number. It then
        /// sets each line's quantity from the sales-order lines that carry that number, and drops
        /// lines left at zero from both the view model and the document builder.
        /// </summary>
        public async Task ComandoIniciarRecepcionCompraDirecta(string numExternoSugerido, DateTime? fechaRegistroSugerida)
        {
            int estadoProcesoSistema = await DC.documento.Where(d => d.id == this.CurrentOrdenCompraVM.documentoID).Select(d => d.estadoproceso).SingleOrDefaultAsync();
            if (estadoProcesoSistema != (short)EstadoProcesoSistema.Procesado)
            {
                throw new ApplicationException("El documento no está procesado. El estado actual es " + Enum.GetName(typeof(EstadoProcesoSistema), estadoProcesoSistema));
            }

            CurrentOrdenCompraVM.Clasedocrecepcionordencompra = (int)ClaseDocRecepcionOrdenCompra.CompraDirecta;
            CurrentOrdenCompraVM.numeroexterno = numExternoSugerido;
            if (fechaRegistroSugerida.HasValue)
            {
                CurrentOrdenCompraVM.FechaRegistro = fechaRegistroSugerida.Value;
            }

            if (!CurrentOrdenCompraVM.FechaRecepcion.HasValue)
            {
                CurrentOrdenCompraVM.FechaRecepcion = DateTime.Now.Date;
            }

            // Only in the ServiciosPedidos submodule, the SR departure date defaults to the
            // registration date, which may just have been set from fechaRegistroSugerida.
            if (!CurrentOrdenCompraVM.FechaSalidaRemisionDespacho.HasValue && PurchaseSubModule == PurchaseOrderSubModule.ServiciosPedidos)
            {
                CurrentOrdenCompraVM.FechaSalidaRemisionDespacho = CurrentOrdenCompraVM.FechaRegistro;
            }

            //INICIO OPTIMIZACION
            foreach (var itOrdCompVM in CurrentOrdenCompraVM.ItartsOrdenCompraVM)
            {
                // CargadosItartsPedidoVentaVM is set by LoadItPedidoVentaViewModels, so lines
                // already loaded are not queried again.
                if (!itOrdCompVM.CargadosItartsPedidoVentaVM)
                    await LoadItPedidoVentaViewModels(itOrdCompVM);
            }
            //FIN OPTIMIZACION

            foreach (var itOrdCompVM in CurrentOrdenCompraVM.ItartsOrdenCompraVM.ToList())
            {
                var cantidadRecibirEnOrdenCompra = (decimal)0;
                foreach (var itPedidoVent in itOrdCompVM.ItartsPedidoVentaVMs)
                {
                    // A sales-order line counts only if its remission or invoice number equals the
                    // suggested number and it has neither a dispatch remission nor a purchase.
                    // Example: matching lines of 4 and 6, with the 6 already tied to a purchase,
                    // give 4.
                    if (itPedidoVent.ValemasNumeroExternoRemisionFactura == numExternoSugerido)
                    {
                        if (!itPedidoVent.ValemasRemisionDespachoPedidoID.HasValue)
                        {
                            if (!itPedidoVent.ValemasCompraID.HasValue)
                            {
                                cantidadRecibirEnOrdenCompra += itPedidoVent.It.cantidadpres;
                            }
                        }
                    }
                }
                itOrdCompVM.cantidadrecibe = cantidadRecibirEnOrdenCompra;

                if (itOrdCompVM.cantidadrecibe == 0)
                {
                    //Solo mostrar los ITs que pertenezcan al num externo suministrado
                    //Si no pertenecen, eliminar
                    if (!(
                        itOrdCompVM.OtrosCostos
                        &&
                        CurrentOrdenCompraVM.ItartsOrdenCompraVM.Any(t => t.orden == itOrdCompVM.OrdenPadre && t.cantidadrecibe > 0)
                        )
                        )
                    {
                        CurrentOrdenCompraVM.ItartsOrdenCompraVM.Remove(itOrdCompVM);
                        // The matching builder line is found through originalID equal to the
                        // entity line's id; lines not in the builder are only removed from the
                        // view model.
                        var itart = ((DocumentBuilderItartBase)CurrentOrdenCompraVM.PurchaseBuilDoc).Itarts.SingleOrDefault(t => t.originalID == itOrdCompVM.It.id);
                        if (itart != null)
                        {
                            ((DocumentBuilderItartBase)CurrentOrdenCompraVM.PurchaseBuilDoc).RemoveItart(itart, false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All orders are validated before anything is written, so one invalid order stops the save
        /// for every order.
        /// </summary>
        public async Task ComandoFinalizarActualizacionRecepcion()
        {
            foreach (var odcVM in OrdenesCompraVMs)
            {
                if (string.IsNullOrEmpty(odcVM.numeroexterno))
                {
                    throw new ValidationException("Debe suministrar el numero de documento de proveedor " + odcVM.OrdenCompra.tipo + "-" + odcVM.OrdenCompra.numero, null);
                }
                if (!odcVM.Clasedocrecepcionordencompra.HasValue)
                {
                    throw new ValidationException("Debe especificar la clase de documento para la recepción de la orden de compra " + odcVM.OrdenCompra.tipo + "-" + odcVM.OrdenCompra.numero, null);
                }
                if (odcVM.FechaSalidaRemisionDespacho == null && PurchaseSubModule == PurchaseOrderSubModule.ServiciosPedidos)
                {
                    throw new ValidationException("Debe especificar la fecha de salida para las remisiones SR generadas automaticamente después de realizar la compra",null);
                }
                // The null date for this submodule was already rejected above, so this comparison
                // only sees two set dates.
                if (PurchaseSubModule == PurchaseOrderSubModule.ServiciosPedidos && odcVM.FechaSalidaRemisionDespacho < odcVM.FechaRegistro)
                {
                    throw new ValidationException("La fecha de salida SR no puede ser menor a la fecha de registro de compra", null);
                }
            }
            try
            {
                foreach (var odcVM in OrdenesCompraVMs)
                {
                    odcVM.OrdenCompra.numexterno = odcVM.numeroexterno;
                    odcVM.OrdenCompra.clasedocrecepcionordencompra = (short)odcVM.Clasedocrecepcionordencompra.Value;
                    // fecha1 receives the registration date, fecharecibe the reception date, and
                    // fecha2 the SR departure date only in ServiciosPedidos.
                    odcVM.OrdenCompra.fecha1 = odcVM.FechaRegistro;

                    odcVM.OrdenCompra.fecharecibe = odcVM.FechaRecepcion;

                    if (PurchaseSubModule == PurchaseOrderSubModule.ServiciosPedidos)
                    {
                        odcVM.OrdenCompra.fecha2 = odcVM.FechaSalidaRemisionDespacho;
                    }

                    foreach (var itOrdCompraVM in odcVM.ItartsOrdenCompraVM)
                    {
                        itOrdCompraVM.It.cantidadrecibe = itOrdCompraVM.cantidadrecibe;
                    }
                }
                // One SaveChangesAsync writes the changes of all orders together.
                await DC.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // Any failure while copying or saving is rethrown as InvalidOperationException,
                // keeping the original exception as the inner one.
                throw new InvalidOperationException("Error guardando datos para la recepción", ex);
            }
        }

        /// <summary>
        /// Sets the line's quantity to receive from its dispatched sales-order lines and records
        /// the part still pending review in ItartsCompraCruzados. Example: dispatched lines marked
        /// Modified of 5 and 2 and one unmodified of 3 give 10 to receive and 7 recorded.
        /// </summary>
        public void ComandoRecalculeCantidadRecibidaDespachoDirecto(ItartOrdenCompraViewModel itOrdenCompraVM, List<ItartCompraCruzado> ItartsCompraCruzados)
        {
            #region CalculoCantidadEnComprasHermanasPorRevision

            decimal cantidadComprasHermanasPorRevisionUINoReflejada = 0;
            decimal cantidadComprasHermanasPendientePorRevision = 0;
            foreach (var itPedidoVentaVM in itOrdenCompraVM.ItartsPedidoVentaVMs)
            {
                if (itPedidoVentaVM.ItartPedidoValemasDatosEx?.Despachado == true)
                {
                    // The entity state shows whether the context holds unsaved changes to this
                    // sales-order line.
                    var it = this.DC.Entry(itPedidoVentaVM.It);
                    if (it.State == Microsoft.EntityFrameworkCore.EntityState.Modified)
                    {
                        // cantidad.Value throws when the quantity is null.
                        cantidadComprasHermanasPendientePorRevision += itPedidoVentaVM.It.cantidad.Value;
                    }
                    else
                    {
                        // This total is assigned rather than added, so it holds the last
                        // unmodified dispatched line met.
                        cantidadComprasHermanasPorRevisionUINoReflejada = itPedidoVentaVM.It.cantidad.Value;
                    }
                }
            }
            itOrdenCompraVM.cantidadrecibe = cantidadComprasHermanasPorRevisionUINoReflejada + cantidadComprasHermanasPendientePorRevision;
            // Entries are matched by reference to the same entity line; SingleOrDefault throws if
            // two entries share it.
            var encontrado = ItartsCompraCruzados.SingleOrDefault(t => itOrdenCompraVM.It == t.It);
            if (encontrado == null)
            {
                ItartsCompraCruzados.Add(
                    new ItartCompraCruzado
                    {
                        It = itOrdenCompraVM.It,
                        cantidadrecibe = cantidadComprasHermanasPendientePorRevision
                    });
            }
            else
            {
                encontrado.cantidadrecibe = cantidadComprasHermanasPendientePorRevision;
            }
            #endregion
        }
        #endregion
    }
}
