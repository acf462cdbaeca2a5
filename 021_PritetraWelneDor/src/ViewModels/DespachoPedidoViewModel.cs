/*
 * Loads sales order results into a grid collection and runs the dispatch actions on them: bulk
 * status changes, Excel export and import, sales returns and extra reassignment of separated
 * inventory. Every full load asks GestionDespachoPedido for the orders in the document state that
 * the current view type (TipoV) maps to, narrowed by the optional purchase order filters. The
 * per-order Selecciona flags chosen by the user decide which orders the later commands touch.
 * IsDirtyData links loading and status changes: each full load clears it and each status change
 * sets it, so the grid must be reloaded between two changes. Returns and extra reassignment follow
 * a start, then finalize or undo order, and both start commands need PedidoVentaResultCurrent to
 * be set.
 */
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using Fennetix.Common.MVVM.Messaging;
using ERP.Core;
using ERP.Constants;
using ERP.Constants.CEDI;
using ERP.Entities.Results.Document;
using ERP.Entities;
using ERP.DAL.Core;
using Pritetra.WelneDor.CEDI;
using Microsoft.EntityFrameworkCore;
using ERP.Core.Exceptions;
using ERP.DAL.Repositories;

namespace Pritetra.WelneDor.ViewModels
{
    public class DespachoPedidoViewModel : BindableUI
    {
        /// <summary>
        /// Context of the unit of work given to the constructor; the queries that this class runs
        /// itself (devolcausal, documento, tipodoc) and the undo commands' AcceptAllChanges all go
        /// through it.
        /// </summary>
        public ERPContext OC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Factory for new units of work; ChangeStatusSalesOrderCommand opens and disposes one per
        /// selected order, and it is also handed to the process task manager.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Built over the constructor's unit of work; it runs the grid queries and also holds the
        /// date filters exposed below.
        /// </summary>
        private GestionDespachoPedido GestionDespachoPedido { get; set; }
        /// <summary>
        /// Backing store for PedidoVentaResults; loaders clear and refill this same instance, so
        /// any binding keeps pointing at it.
        /// </summary>
        private ObservableCollection<PedidoVentaResult> _pedidoVentaResults = new ObservableCollection<PedidoVentaResult>();
        public DeliveryMethodSaleOrder DeliveryMethodSaleOrder { get; set; }
        public delegate void InfoProcesoEventHandler(string mensaje);
        /// <summary>
        /// Raised with progress text such as "Cargando pedidos"; the null-conditional calls make
        /// having no subscriber harmless.
        /// </summary>
        public event InfoProcesoEventHandler InfoProceso;
        private bool _ProcesandoOperacion = false;
        /// <summary>
        /// Read only by ComandoFinalizarReasignacionInventarioExtra, which takes the returns
        /// warehouse from it.
        /// </summary>
        private LogisticsDistributionCenterSettings ParametrosCEDI;

        public OrderDispatchManagementView TipoV { get; set; }
        /// <summary>
        /// Set in the constructor to true only when the delivery method is DirectShipping.
        /// </summary>
        public bool? FiltraDespachoDirecto { get; set; }
        /// <summary>
        /// The date filters have no storage of their own; reads and writes go straight to
        /// GestionDespachoPedido, so they apply to its queries.
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde { get { return GestionDespachoPedido.FiltroFechaEstadoDesde; } set { GestionDespachoPedido.FiltroFechaEstadoDesde = value; } }
        public DateTime? FiltroFechaEstadoHasta { get { return GestionDespachoPedido.FiltroFechaEstadoHasta; } set { GestionDespachoPedido.FiltroFechaEstadoHasta = value; } }
        /// <summary>
        /// Both purchase order filters are passed to the order and item queries;
        /// ComandoCargarPedidosPorDocumentIds ignores them and sends null instead.
        /// </summary>
        public int? OrdenComprafiltraID { get; set; }//Esta se esta pasando al viewmodel de la vista como filtro
        public string OrdenCompraProveedorFiltraID { get; set; }//Esta se esta pasando al viewmodel de la vista como filtro
        /// <summary>
        /// Raises PropertyChanged only when the value really changes, so setting true twice
        /// notifies once. The loaders set it to true and leave it set; the undo commands and the
        /// finalize commands reset it.
        /// </summary>
        public bool ProcesandoOperacion {
            get
            {
                return _ProcesandoOperacion;
            }
            set
            {
                if (value != _ProcesandoOperacion)
                {
                    _ProcesandoOperacion = value;
                    OnPropertyChanged(nameof(ProcesandoOperacion));
                }
            }
        }
        public bool EditandoPedidoVenta { get; set; }
        public bool GuardandoDocumento { get; set; }
        /// <summary>
        /// Set by ComandoIniciarEdicionDevolucionVenta and cleared on a successful finalize or on
        /// undo; a failed finalize leaves it true.
        /// </summary>
        public bool DevolucionIniciada { get; set; }
        /// <summary>
        /// Same lifecycle as DevolucionIniciada, for the extra reassignment of separated inventory.
        /// </summary>
        public bool ReasignacionSeparadoExtraIniciada { get; set; }
        /// <summary>
        /// Must be set before either start command or ComandoFinalizarReasignacionInventarioExtra
        /// runs, since they read its documentID, tipo and items.
        /// </summary>
        public PedidoVentaResult PedidoVentaResultCurrent { get; set; }
        public int? DevolCausalIDx { get; set; }
        public List<ERP.Entities.devolcausal> CausalesDevolucion { get; set; }
        /// <summary>
        /// Built from the AccionReversionVenta dictionary, with each key cast to int as idenum and
        /// its text as descripcion.
        /// </summary>
        public List<ERP.Entities.enumeracion> AccionesReversionVenta { get; set; }
        public ObservableCollection<PedidoVentaResult> PedidoVentaResults { get => _pedidoVentaResults; }
        /// <summary>
        /// Both counts are computed from the collection on every read.
        /// </summary>
        public int ConteoPedidos { get { return PedidoVentaResults.Count; } }
        public int ConteoPedidosSeleccionados { get { return PedidoVentaResults.Where(t => t.Selecciona).Count(); } }
        public List<string> ErroresValidacion { get; set; }
        /// <summary>
        /// En el metodo de busqueda el define si se corre o no dependiendo de las columnas en el grid que pueden cambiar de estado.
        /// </summary>
        public bool IsDirtyData { get; set; }

        /// <summary>
        /// GestionDespachoPedido has to exist before the date filter properties are touched,
        /// because their getters and setters forward to it. Return causes are loaded once here; the
        /// dispatched view reloads them only if this list came back empty.
        /// </summary>
        public DespachoPedidoViewModel(DeliveryMethodSaleOrder deliveryMethodSaleOrder, OrderDispatchManagementView orderDispatchManagementView, UnitOfWorkEF UoW,Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            this.OC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            this.DeliveryMethodSaleOrder = deliveryMethodSaleOrder;
            this.TipoV = orderDispatchManagementView;
            this.ParametrosCEDI = new LogisticsDistributionCenterSettings(UoW);
            this.GestionDespachoPedido = new GestionDespachoPedido(deliveryMethodSaleOrder, false, UoW, this.DelegateCreateUoW);
            FiltraDespachoDirecto = deliveryMethodSaleOrder == DeliveryMethodSaleOrder.DirectShipping;
            CausalesDevolucion = OC.devolcausal.Select(devca => devca).ToList();
            AccionesReversionVenta = ConstantsHelper.GetDiccionario<AccionReversionVenta>()
                .Select(t => new ERP.Entities.enumeracion
                { idenum = (int)t.Key, descripcion = t.Value }).ToList();
            ErroresValidacion = new List<string>();
        }


        /// <summary>
        /// Este metodo se encarga de traer el numero del estado sobre el cual se realizaron los filtros del formulario<br/>
        /// De acuerdo al filtrado de estado de documento del formulario TipoVista (Despacho, en picking, empacada, etc...)
        /// </summary>
        /// <returns></returns>
        public EstadoDocumento GetFiltroVistaEstadoDocumento()
        {
            // The state returned here is the single state every loader queries, the state export
            // rows must match, and the from-state of a finalized return.
            return GestionDespachoPedido.GetFiltroVistaEstadoDocumento(TipoV);
        }

        /// <summary>
        /// Metodo publico para poder cargar los datos en el grid principal segun el tipo de vista definida
        /// </summary>
        public async Task ComandoCargaDatos(List<int> documentIds = null)
        {
            // A TipoV value with no case leaves the grid as it was, yet IsDirtyData is still
            // cleared below.
            switch (TipoV)
            {
                case OrderDispatchManagementView.Separados:
                    await ComandoGetPedidosSeparados();
                    break;
                case OrderDispatchManagementView.DirectosConfirmados:
                    await ComandoCargarPedidosDirectosOrdenCompraConfirma();
                    break;
                case OrderDispatchManagementView.CEDI_EnPicking:
                    await ComandoGetPedidosRecepcionadosYAprobados();
                    break;
                case OrderDispatchManagementView.CEDI_Empacados:
                case OrderDispatchManagementView.CEDI_PorTraslado:
                    await ComandoCargarPedidosEnviadosACentroDespacho();              
                    break;
                case OrderDispatchManagementView.CEDI_EnDespacho:
                    await ComandoGetPedidosDespachados();
                    // Return causes are needed in the dispatched view, so they are queried again
                    // only when the constructor found none.
                    if (!CausalesDevolucion.Any())
                    {
                        CausalesDevolucion = OC.devolcausal.Select(t => t).ToList();
                    }
                    break;
                case OrderDispatchManagementView.CEDI_Devueltos:
                    await ComandoGetPedidosDevueltos();
                    break;
                case OrderDispatchManagementView.CEDI_Entregados:
                    await ComandoGetPedidosEntregados();
                    break;
                case OrderDispatchManagementView.ConfirmacionLiquidacionSeleccion:
                    // documentIds is mandatory only for this view; every other case ignores it.
                    if (documentIds == null)
                        throw new ArgumentNullException("Falta el parametro documentIds y es obligatorio para la vista: " + ConstantsHelper.GetDescription(OrderDispatchManagementView.ConfirmacionLiquidacionSeleccion));
                    await ComandoCargarPedidosPorDocumentIds(documentIds);
                    break;
            }

            // Clearing the flag after a load is what lets ChangeStatusSalesOrderCommand run again.
            IsDirtyData = false;
        }

        /// <summary>
        /// Codigo en comun del comando que carga los pedidos de venta y sus items
        /// </summary>
        /// <param name="estadosItdoc">paramentros en comun que se necesitan en cada metodo, por lo general es siempre el mismo</param>
        /// <returns></returns>
        private async Task<List<PedidoVentaResult>> ComandoGetPedidosComun(EstadoDocumento[] estadosItdoc)
        {
            // With documentIds null, the result depends on the given states plus the purchase
            // order filters taken from the properties.
            var ped = await GestionDespachoPedido.GetPedidoVentaResults(estadosdoc: estadosItdoc,
                                                                                  ordenCompraID: OrdenComprafiltraID,
                                                                                  documentIds: null,
                                                                                  ordenCompraProveedorID: OrdenCompraProveedorFiltraID);

            return ped;
        }
        /// <summary>
        /// Funcion de carga del viewmodel principal para estados Separados(Pendiente, Moviendose, Despachada)
        /// </summary>
        /// <returns></returns>
        public async Task ComandoGetPedidosSeparados()
        {
            // Every full loader follows the same steps: set busy, empty the grid, query the view's
            // single state, refill, then notify.
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();
            EstadoDocumento[] estadosItdoc = { GetFiltroVistaEstadoDocumento() };
            InfoProceso?.Invoke("Cargando pedidos");

            foreach (var res in await ComandoGetPedidosComun(estadosItdoc))
            {
                //Si el pedido se crea inicialmente en estado separado se marca automaticamente para que aparezca chequeado desde el inicio
                bool pedidoJustificaSeleccion = res.estadodoc == (int)EstadoDocumento.SeparadaPendiente;

                if (pedidoJustificaSeleccion)
                {
                    res.Selecciona = true;
                }
                _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        /// <summary>
        /// Funcion de carga del viewmodel principal para estados Recepcionado, Aprobado, Confirmado
        /// </summary>
        /// <returns></returns>
        public async Task ComandoCargarPedidosDirectosOrdenCompraConfirma()
        {
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();

            EstadoDocumento[] estadosItdoc = { GetFiltroVistaEstadoDocumento() };
            InfoProceso?.Invoke("Cargando pedidos");

            // Results are added in the order the query returns them, with no preselection.
            foreach (var res in await ComandoGetPedidosComun(estadosItdoc))
            {
                _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        /// <summary>
        /// Funcion de carga del viewmodel principal para estados Recepcionado, Aprobado, Confirmado
        /// </summary>
        /// <returns></returns>
        public async Task ComandoGetPedidosRecepcionadosYAprobados()
        {
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();
            EstadoDocumento[] estadosItdoc = { GetFiltroVistaEstadoDocumento() };
            InfoProceso?.Invoke("Cargando pedidos");

            foreach (var res in await ComandoGetPedidosComun(estadosItdoc))
            {
                //Si el pedido esta aprobado se marca automaticamente para que aparezca chequeado desde el inicio
                bool pedidoJustificaSeleccion = res.estadodoc == (int)EstadoDocumento.Aprobado;

                if (pedidoJustificaSeleccion)
                {
                    res.Selecciona = true;
                }

               _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        /// <summary>
        /// Funcion de carga del viewmodel principal para estados Empacada, Por trasando
        /// </summary>
        /// <returns></returns>
        public async Task ComandoCargarPedidosEnviadosACentroDespacho()
        {
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();
            EstadoDocumento[] estadosItdoc = { GetFiltroVistaEstadoDocumento() };

            InfoProceso?.Invoke("Cargando pedidos");

            foreach (var res in await ComandoGetPedidosComun(estadosItdoc))
            {
                _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        /// <summary>
        /// Funcion de carga del viewmodel principal para el estado devuelto
        /// </summary>
        /// <returns></returns>
        public async Task ComandoGetPedidosDevueltos()
        {
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();

            EstadoDocumento[] estadosItdoc = { GetFiltroVistaEstadoDocumento() };
            InfoProceso?.Invoke("Cargando pedidos");

            foreach (var res in await ComandoGetPedidosComun(estadosItdoc))
            {
                _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        /// <summary>
        /// Funcion de carga del viewmodel principal para el estado despachado
        /// </summary>
        /// <returns></returns>
        public async Task ComandoGetPedidosDespachados()
        {
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();
            EstadoDocumento[] estadosItdoc = { GetFiltroVistaEstadoDocumento() };

            InfoProceso?.Invoke("Cargando pedidos");

            foreach (var res in await ComandoGetPedidosComun(estadosItdoc))
            {
                _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        /// <summary>
        /// Funcion de carga del viewmodel principal para el estado entregado
        /// </summary>
        /// <returns></returns>
        public async Task ComandoGetPedidosEntregados()
        {
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();
            EstadoDocumento[] estadosItdoc = { GetFiltroVistaEstadoDocumento() };
            InfoProceso?.Invoke("Cargando pedidos");

            foreach (var res in await ComandoGetPedidosComun(estadosItdoc))
            {
                _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        /// <summary>
        /// Este metodo es utilizado por funcionalidad que requiere una carga del grid para pedidos que previamente fueron seleccionados
        /// es decir, recibe en una lista los id de pedidoventa, por ejemplo, de otroa vista (Facturacion) para mostrarlos en el picking
        /// Formaliza la liquidacion seleccionada
        /// </summary>
        /// <param name="documentIds"></param>
        /// <returns></returns>
        public async Task ComandoCargarPedidosPorDocumentIds(List<int> documentIds)
        {
            ProcesandoOperacion = true;
            _pedidoVentaResults.Clear();

            // Loads by explicit ids only: no state filter and both purchase order filters forced
            // to null, so orders in any state can appear.
            foreach (var res in await GestionDespachoPedido.GetPedidoVentaResults(estadosdoc: null,
                                                                                  ordenCompraID: default(int?),
                                                                                  documentIds: documentIds,
                                                                                  ordenCompraProveedorID: null))
            {
                _pedidoVentaResults.Add(res);
            }

            OnPropertyChanged(nameof(PedidoVentaResults));
        }

        public async Task<ERP.Entities.documento> ComandoGetPedidoVenta(int documentID)
        {
            // Items are included in the same query; SingleOrDefaultAsync returns null when no
            // document has that id.
            ERP.Entities.documento d = await OC.documento.Include(t => t.itarts).SingleOrDefaultAsync(t => t.id == documentID);

            return d;
        }

        /// <summary>
        /// Wraps the single order in a list to reuse the batch query. Unlike the list overload, it
        /// passes the caller's states (null by default) and leaves the busy flag alone.
        /// </summary>
        public async Task ComandoCargarItemsPedido(PedidoVentaResult pedidoRes, EstadoDocumento[] estadoDocumentos = null)
        {
            List<PedidoVentaResult> pedidoResults = new List<PedidoVentaResult>()
            {
                pedidoRes
            };

            await GestionDespachoPedido.GetItartPedidoVentaResults(pedidoResults,
                estadosItDoc: estadoDocumentos,
                ordenCompraID: OrdenComprafiltraID,
                ordenCompraProveedorID: OrdenCompraProveedorFiltraID);

            return;
        }

        /// <summary>
        /// En este metodo se asigna a la lista de los items del pedido de venta la cantidad invfisica y la cantidad separada disponibles
        /// </summary>
        public async Task ComandoCargarItemsPedido(List<PedidoVentaResult> pedidoResults)
        {
            // Sets and clears the busy flag around the item query, with no state filter; if the
            // query throws, the flag stays true.
            ProcesandoOperacion = true;

            await GestionDespachoPedido.GetItartPedidoVentaResults(pedidoResults,
                estadosItDoc: null,
                ordenCompraID: OrdenComprafiltraID,
                ordenCompraProveedorID: OrdenCompraProveedorFiltraID);

            ProcesandoOperacion = false;
            return;
        }


        /// <summary>
        /// Exports when exportar is true and imports otherwise, using the same file path in both
        /// modes. It returns the file integration object plus the imported items, and the item list
        /// is empty after an export.
        /// </summary>
        public async Task<Tuple<ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel>, List<itart>>> ComandoExportImportExcelPlanilla(bool exportar, string rutaarchivo)
        {
            ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel> ExcelFileIntegrationItPedidoVentaPlanillaDespacho = new ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel>(rutaarchivo);

            List<ERP.Entities.itart> itartImportados = new List<ERP.Entities.itart>();

            if (exportar)
            {
                List<PedidoVentaResult> pedidosSinCargar = new List<PedidoVentaResult>();

                // Only checked orders are exported.
                var pedidosSeleccionados = PedidoVentaResults.Where(t => t.Selecciona).ToList();

                //Se realiza validacion para no perder los items seleccionados ya cargados, por lo general ya estaran cargados porque
                //los selecciona manualmente, pero aveces puede estar marcando todos y se pierde lo que ya se estaba viendo.
                foreach (var pedidoSeleccionado in pedidosSeleccionados)
                {
                    // Items are loaded only for checked orders whose item list is still empty, so
                    // items already shown in the grid are not queried again or replaced.
                    if (!pedidoSeleccionado.ItartPedidoVentaResults.Any())
                    {
                        pedidosSinCargar.Add(pedidoSeleccionado);
                    }
                }

                if (pedidosSinCargar.Any())
                {
                    await ComandoCargarItemsPedido(pedidosSinCargar);
                }

                // A row is produced per item when its order is checked, its Estado equals the
                // view's state and it has no OrdenPadre. Example: in a CEDI_Empacados view, an
                // item of a checked order that has moved to another state is left out. Extra
                // fields come from ItartPedidoValemasExtraResult and its
                // PedidoValemasDatosExtraResult.
                List<ItartPedidoVentaPlanillaDespachoExcel> itartsDespacho = PedidoVentaResults.SelectMany(pedRes => pedRes.ItartPedidoVentaResults, (pedRes, itRes) => new { pedRes, itRes })
                                                                                                .Where(a => a.pedRes.Selecciona && GetFiltroVistaEstadoDocumento() == a.itRes.Estado
                                                                                                            && !a.itRes.OrdenPadre.HasValue) // Se seleccionan los items que no provienen de otro item par al igual que los estados iguales a los filtros
                                                                                                .Select(a => new ItartPedidoVentaPlanillaDespachoExcel
                                                                                                {
                                                                                                    id = a.itRes.id,
                                                                                                    orden = a.itRes.orden,
                                                                                                    articuloID = a.itRes.articuloID,
                                                                                                    nomarticulo = a.itRes.nomarticulo,
                                                                                                    tipo = a.pedRes.tipo,
                                                                                                    numero = a.pedRes.numero,
                                                                                                    afiliado = a.pedRes.nomcliente,
                                                                                                    numguia = a.itRes.ItartPedidoValemasExtraResult.NumeroGuia,
                                                                                                    fechadespacho = a.itRes.ItartPedidoValemasExtraResult.FechaDespacho,
                                                                                                    fechaentrega = a.itRes.ItartPedidoValemasExtraResult.FechaEntrega,
                                                                                                    numeroexternoremisionfactura = a.itRes.ItartPedidoValemasExtraResult.NumExternoRemisionFactura,
                                                                                                    numeroexternoremision = a.itRes.ItartPedidoValemasExtraResult.NumExternoRemision,
                                                                                                    despachodirecto = a.itRes.DespachoDirecto,
                                                                                                    fechafactura = a.itRes.ItartPedidoValemasExtraResult.FechaFactura,
                                                                                                    programa = a.itRes.ItartPedidoValemasExtraResult.PedidoValemasDatosExtraResult.Programa,
                                                                                                    nroordencompra = a.itRes.ItOrdCompraTipoNumero,
                                                                                                    fechaordencompra = a.itRes.OrdenCompraFecha,
                                                                                                    nombretransportador = a.itRes.ItartPedidoValemasExtraResult.NomTransportador,
                                                                                                    documentopersonarecibe = a.itRes.ItartPedidoValemasExtraResult.DocumentoPersonaRecibe,
                                                                                                    nombrepersonarecibe = a.itRes.ItartPedidoValemasExtraResult.NombrePersonaRecibe,
                                                                                                    nombreestado = a.itRes.estadonom
                                                                                                }).ToList();
                // The file write runs on a thread pool thread so the awaiting caller is not
                // blocked while it runs.
                await Task.Run(() => ExcelFileIntegrationItPedidoVentaPlanillaDespacho.Export(itartsDespacho));
            }
            else
            {
                // GestionDespachoPedido reads the file and updates the orders, getting the current
                // view state for that work; its returned items form the second tuple element.
                itartImportados = await GestionDespachoPedido.UpdateSalesOrderFromExcel(ExcelFileIntegrationItPedidoVentaPlanillaDespacho, GetFiltroVistaEstadoDocumento());
            }

            return new Tuple<ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel>, List<itart>>(
                ExcelFileIntegrationItPedidoVentaPlanillaDespacho,
                itartImportados);
        }

        public void MarcarTodosPedidos()
        {
            // Toggle rule: if no order is checked, all become checked; if at least one is checked,
            // all are cleared. Example: three orders with one checked end with none checked. An
            // empty grid makes All return true and the loop does nothing.
            var marcarOrDesmarcar = PedidoVentaResults.All(it => !it.Selecciona);

            foreach (var pedido in PedidoVentaResults)
            {
                pedido.Selecciona = marcarOrDesmarcar;
            }

            return;
        }

        public bool EsValidoChequearPedido(PedidoVentaResult pedRes)
        {
            // Only the picking view restricts checking, and there only orders in Aprobado may be
            // checked; all other views allow any order.
            if (TipoV == OrderDispatchManagementView.CEDI_EnPicking && pedRes.estadodoc != (int)EstadoDocumento.Aprobado)
                return false;

            return true;
        }

        /// <summary>
        /// Cambiar de estado un pedido de venta
        /// </summary>
        /// <param name="toNewState"></param>
        /// <param name="fromState"></param>
        /// <returns></returns>
        public async Task ChangeStatusSalesOrderCommand(EstadoDocumento toNewState, EstadoDocumento fromState, bool unSelected = true)
        {
            // 2024-04 Se hace peticion bloqueante desde la interfaz ya que esta ejecucion cambia estados antes de hacer proceso, y si la data ha cambido en otro equipo
            // hacer el cambio sin refrescar datos del grid esta dejando la BD en estados raros
            if (IsDirtyData)
            {
                // IsDirtyData is cleared only by a full load, so a second status change without
                // reloading fails here before anything is touched.
                throw new ValidationException("Se requiere volver a consultar los datos para ejecutar esta operación");
            }

            //Marcando bandera de forma indepndiente a si la consulta devuelve algo o no
            IsDirtyData = true;

            // Checked orders are processed one at a time, each with its own unit of work and
            // GestionDespachoPedido that are disposed when that order is done. An exception stops
            // the loop at that order; because IsDirtyData is already set, the grid has to be
            // reloaded before retrying.
            foreach (var sel in PedidoVentaResults)
            {
                if (sel.Selecciona)
                {
                    using (var UoWNuevo = DelegateCreateUoW())
                    {
                        var GestionDespachoPedidoNuevo = new GestionDespachoPedido(this.DeliveryMethodSaleOrder, false, UoWNuevo, DelegateCreateUoW);
                        await GestionDespachoPedidoNuevo.ChangeStatusSalesOrder(sel, fromState, toNewState, DeliveryMethodSaleOrder);
                    }

                }
            }

            //El parametro unSelected en true hace que automaticamente se des chequen los pedidos del grid
            foreach (var pedido in PedidoVentaResults)
            {
                // With unSelected false, the checks stay as they were after the change.
                if (unSelected)
                {
                    pedido.Selecciona = false;
                }
            }

            InfoProceso?.Invoke("Esperando procesos..");

            // The process task manager gets the factory rather than a unit of work, and this
            // command awaits LoadTasksSchedulers before it returns.
            var ProcessTaskManager = new ProcessTaskManager(DelegateCreateUoW);
            await ProcessTaskManager.LoadTasksSchedulers(true);
        }

        public void ComandoIniciarEdicionDevolucionVenta()
        {
            //Limpiar selección.
            foreach (var p in this.PedidoVentaResults)
            {
                // Clearing every check first means the later status change touches only the
                // current order.
                p.Selecciona = false;
            }

            //Validar que el documento esté procesado.
            int idprocesoactual = OC.documento.Where(d => d.id == PedidoVentaResultCurrent.documentID).Select(d => d.estadoproceso).SingleOrDefault();
            if (idprocesoactual != (short)EstadoProcesoSistema.Procesado)
            {
                // Enum.GetName gives null for a value outside EstadoProcesoSistema, which leaves
                // the state part of the message blank.
                throw new ApplicationException("El documento no está procesado. El estado actual es " + Enum.GetName(typeof(EstadoProcesoSistema), idprocesoactual));
            }

            PedidoVentaResultCurrent.Selecciona = true;

            this.DevolucionIniciada = true;
        }

        public async Task ComandoFinalizarDevolucionVenta()
        {
            try
            {
                ProcesandoOperacion = true;
                GuardandoDocumento = true;

                // Moves the current order from the view's state to Devuelta and clears its check;
                // IsDirtyData must be false or this throws a ValidationException.
                await ChangeStatusSalesOrderCommand(EstadoDocumento.Devuelta, GetFiltroVistaEstadoDocumento(), true);

                DevolucionIniciada = false;
            }
            catch (ERP.Core.Exceptions.ValidationException vex)
            {
                // Validation errors such as the reload demand reach the caller unwrapped, while
                // any other error is wrapped with a generic message.
                throw vex;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando documento", ex);
            }
            finally
            {
                // Both flags are cleared whether or not the save succeeded.
                GuardandoDocumento = false;
                ProcesandoOperacion = false;
            }

        }

        public async Task ComandoDeshacerDevolucionVenta()
        {
            // AcceptAllChanges marks everything OC is tracking as unchanged without saving it, so
            // later saves do not write any pending edits; the grid is then rebuilt from the
            // database.
            OC.ChangeTracker.AcceptAllChanges();
            DevolucionIniciada = false;
            await ComandoCargaDatos();
            // Reset after the reload, because every loader leaves the busy flag set.
            ProcesandoOperacion = false;
        }

        /// <summary>
        /// Same start steps as the return: clear all checks, require the current document to be
        /// processed, then check only that order.
        /// </summary>
        public void ComandoIniciarEdicionReasignacionInventarioExtra()
        {
            //Limpiar selección.
            foreach (var p in this.PedidoVentaResults)
            {
                p.Selecciona = false;
            }

            //Validar que el documento esté procesado.
            int idprocesoactual = OC.documento.Where(d => d.id == PedidoVentaResultCurrent.documentID).Select(d => d.estadoproceso).SingleOrDefault();
            if (idprocesoactual != (short)EstadoProcesoSistema.Procesado)
            {
                throw new ApplicationException("El documento no está procesado. El estado actual es " + Enum.GetName(typeof(EstadoProcesoSistema), idprocesoactual));
            }

            PedidoVentaResultCurrent.Selecciona = true;
            this.ReasignacionSeparadoExtraIniciada = true;
        }

        public async Task ComandoFinalizarReasignacionInventarioExtra()
        {
            try
            {
                ProcesandoOperacion = true;
                GuardandoDocumento = true;

                //Obtener configuración de bodega para devoluciones.
                string bodegaDevolucionID = ParametrosCEDI.BodegaDevolucionesVentaCEDI.Value;

                if(string.IsNullOrEmpty(bodegaDevolucionID))
                {
                    throw new ApplicationException("No se ha establecido la bodega predeterminada para devoluciones.  Configúrelo en Parametros de empresa, centro de distribución");
                }

                //Obtener la bodega para el tipodoc que se está viendo.
                string bodegaTipodocID = OC.tipodoc.Where(td => td.codigo == PedidoVentaResultCurrent.tipo).Select(td => td.bodegaID).Single();

                //Cargar nuevamente el documento en el contexto actual.
                documento d = OC.documento.Single(t => t.id == PedidoVentaResultCurrent.documentID);

                // Reload replaces the document's in-memory values with the ones stored in the
                // database, dropping unsaved edits made through OC.
                OC.Entry(d).Reload();

                //Obtener los itarts (ya cargados previamente en esql contexto), pero se hace de nuevo para omitir los estados guardados
                List<int> itartsAReasignarSeparadoIds = PedidoVentaResultCurrent.ItartPedidoVentaResults.Where(t => t.sel).Select(t => t.id).ToList();

                List<ERP.Entities.itart> itartsAReasignarSeparado = GestionDespachoPedido.DC.itart.Where(t => itartsAReasignarSeparadoIds.Contains(t.id)).ToList();

                foreach(itart i in itartsAReasignarSeparado)
                {
                    // Each item is reloaded through OC, so its warehouse and state come from the
                    // database rather than from earlier edits.
                    OC.Entry(i).Reload();
                }

                // Cuando está en bodega devolución, habrá que darle otra bodega a estos items
                if (itartsAReasignarSeparado.Any(t => t.bodegaID == bodegaDevolucionID))
                {
                    ERPApplication.Current.Messaging.ShowMsgBox(
                        "Uno o varios de los items seleccionados tienen asociada la bodega de devolución. Se cambiará la bodega actual por la bodega " + bodegaTipodocID + ". ¿Desea continuar?",
                        string.Empty,
                        MsgBoxMode.YesNo,
                        positiveAction: () =>
                        {
                            // SI Acción:
                            foreach (var i in itartsAReasignarSeparado)
                            {
                                if (i.bodegaID != bodegaTipodocID)
                                {
                                    i.bodegaID = bodegaTipodocID;
                                }
                            }

                        },
                        negativeAction: () =>
                        {
                            // NO Acción:
                            throw new ERP.Core.Exceptions.ValidationException("Hay items asociados a la bodega de devolución y no es posible realizar extras para items con la bodega de devolución");
                        }
                        );

                }

                // Receives the reloaded document and items, including any warehouse changes made
                // by the yes action.
                await GestionDespachoPedido.ReasignarSeparadoExtra(d, itartsAReasignarSeparado);

                // Cleared only when the reassignment finishes without an exception.
                ReasignacionSeparadoExtraIniciada = false;
            }
            catch (ERP.Core.Exceptions.ValidationException vex)
            {
                throw vex;
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error guardando documento", ex);
            }
            finally
            {
                GuardandoDocumento = false;
                ProcesandoOperacion = false;
            }
        }

        public async Task ComandoDeshacerReasignacionInventarioExtra()
        {
            // Same undo as the return: tracked changes are accepted without saving, the flag is
            // dropped, and the grid is reloaded before the busy flag is reset.
            OC.ChangeTracker.AcceptAllChanges();

            ReasignacionSeparadoExtraIniciada = false;
            await ComandoCargaDatos();
            ProcesandoOperacion = false;
        }
    }
}
