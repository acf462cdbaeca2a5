/*
 * Loads one sales order into editable view models, then validates and saves per-item delivery
 * data, address-only changes, or status changes such as cancellation on selected items. The
 * constructor builds a GestionDespachoPedido helper over the same unit of work and loads the
 * lookup lists. LoadPedidoVentaViewModel must run first, because it sets CurrentPedidoVentaVM and
 * CurrentPedido, which every command reads and writes. The commands change entities tracked by DC
 * and persist them once at the end, through DC.SaveChangesAsync or DocSaveManager.
 * ProcesandoOperacion marks the edit commands as busy for bound controls.
 */
using Fennetix.Common.Core;
using ERP.BL.Threads.ProcessBussines.Abstract;
using ERP.Constants;
using ERP.Constants.CEDI;
using ERP.Core.DatosExtra;
using ERP.Core.Documents;
using ERP.Core.Exceptions;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.CEDI;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using ERP.Core;

namespace Pritetra.WelneDor.ViewModels.CEDI {
    public class DespachoPedidoEditaInfoViewModel : BindableUI {

        /// <summary>
        /// Taken from the injected unit of work, so queries made here and changes saved here go
        /// through the same context that UoW holds.
        /// </summary>
        public ERPContext DC;
        private UnitOfWorkEF UoW;

        private Func<UnitOfWorkEF> DelegateCreateUoW;

        private Pritetra.WelneDor.CEDI.GestionDespachoPedido GestionDespachoPedido { get; set; }
        public DeliveryMethodSaleOrder DeliveryMethodSaleOrder { get; set; }

        public delegate void NotifyProgressEventHandler(string message);

        public event NotifyProgressEventHandler NotifyProgress;

        private bool _ProcesandoOperacion;

        /// <summary>
        /// Raises the change notification only when the value actually differs. The edit commands
        /// set it to true at the start and back to false in finally, so it is reset even when they
        /// throw.
        /// </summary>
        public bool ProcesandoOperacion { get { return _ProcesandoOperacion; } set { if (value != _ProcesandoOperacion) { _ProcesandoOperacion = value; OnPropertyChanged("ProcesandoOperacion"); } } }

        public List<devolcausal> CausalesDevolucion { get; set; }
        public List<enumeracion> AccionesReversionVenta { get; set; }
        public List<string> ErroresValidacion { get; set; }

        /// <summary>
        /// Selects the view whose state filter ComandoFinalizarEdicionPedido uses to decide which
        /// items it validates and writes.
        /// </summary>
        public ERP.Constants.CEDI.OrderDispatchManagementView TipoV { get; set; }

        public PedidoVentaViewModel CurrentPedidoVentaVM { get; set; }
        public documento CurrentPedido { get; set; }
        /// <summary>
        /// When true, ComandoFinalizarEdicionPedido goes to the address-only path. The same flag is
        /// also handed to GestionDespachoPedido.
        /// </summary>
        public bool ModoEdicionSoloDirecciones { get; set; }

        public DespachoPedidoEditaInfoViewModel(ERP.Constants.CEDI.OrderDispatchManagementView orderDispatchManagementView, DeliveryMethodSaleOrder deliveryMethodSaleOrder, bool modoEdicionSoloDirecciones, UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW) {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            this.DeliveryMethodSaleOrder = deliveryMethodSaleOrder;
            TipoV = orderDispatchManagementView;
            ModoEdicionSoloDirecciones = modoEdicionSoloDirecciones;

            // Built with the same unit of work and factory, so the helper's lookups and
            // validations see this view model's context.
            GestionDespachoPedido = new Pritetra.WelneDor.CEDI.GestionDespachoPedido(deliveryMethodSaleOrder, ModoEdicionSoloDirecciones, UoW, delegateCreateUoW);

            //Catalogos
            CausalesDevolucion = DC.devolcausal.Select(devca => devca).ToList();

            // Turns the enum dictionary into enumeracion rows, with the numeric enum key as idenum
            // and the dictionary text as descripcion, for the reversal-action list.
            AccionesReversionVenta = ERP.Constants.ConstantsHelper.GetDiccionario<AccionReversionVenta>().Select(t => new enumeracion { idenum = (int)t.Key, descripcion = t.Value }).ToList();

            ErroresValidacion = new List<string>();
        }

        public async Task<PedidoVentaViewModel> LoadPedidoVentaViewModel(int pedidoID) {

            // Single() throws when the lookup by this one id returns zero results or more than
            // one. The item rows are then fetched for that same result list.
            var pedidoResults = await GestionDespachoPedido.GetPedidoVentaResults(null, null, new List<int>() { pedidoID }, true);
            var pedidoResult = pedidoResults.Single();

            var itartPedidoResultsAll = await GestionDespachoPedido.GetItartPedidoVentaResults(pedidoResults, null, null, true);

            var viewModel = new PedidoVentaViewModel() {
                datosextra = pedidoResult.datosextra,
                despachodirecto = pedidoResult.despachodirecto,
                diasestadodoc = (int)pedidoResult.diasestadodoc,
                documentID = pedidoResult.documentID,
                estadodoc = pedidoResult.estadodoc,
                estadoproceso = pedidoResult.estadoproceso,
                fecha = pedidoResult.fecha,
                logfecreo = pedidoResult.logfecreo,
                nitems = 0,
                nomcliente = pedidoResult.nomcliente,
                nomestadodoc = pedidoResult.nomestadodoc,
                numero = pedidoResult.numero,
                numeroint = pedidoResult.numeroint,
                numexterno = pedidoResult.numexterno,
                Selecciona = false,
                terceroID = pedidoResult.terceroID,
                tipo = pedidoResult.tipo,
                versionfila = pedidoResult.versionfila,
                vriva = pedidoResult.vriva,
                vrsubtotal = pedidoResult.vrsubtotal,
                vrtotal = pedidoResult.vrtotal

            };

            foreach (var resultRow in itartPedidoResultsAll) {

                // Each item view model keeps a reference to the parent order view model and its
                // datosextra, and wraps the full item entity as It.
                var itVM = new ItartPedidoVentaViewModel(viewModel, viewModel.datosextra, resultRow.ItartFull) {
                    estadonom = resultRow.estadonom,
                    nomarticulo = resultRow.nomarticulo,
                    nombodega = resultRow.nombodega,
                    CausalDevolucionID = resultRow.ItartFull.causalestadoID,
                    AccionReversionVenta = resultRow.ItartFull.causalcancelacion != null ? (int?)((short)resultRow.ItartFull.causalcancelacion) : (int?)null
                };
                viewModel.ItartsPedidoVentaVM.Add(itVM);
            }
            // Both current fields are set here. The commands dereference them, so calling a
            // command before this method fails with a NullReferenceException.
            CurrentPedidoVentaVM = viewModel;

            CurrentPedido = pedidoResult.DocumentoFull;

            return CurrentPedidoVentaVM;
        }

        public void ValidateItemEditing(ItartPedidoVentaViewModel itartPedidoVentaVM) {
            // Passes the underlying item entity, not the view model, to the helper's validation.
            GestionDespachoPedido.ValidateItemEditing(itartPedidoVentaVM.It);
        }

        public void ComandoIniciarEdicionPedidoVenta() {
            //Verificar que el pedido esté procesado
            var estadoProceso = DC.documento.Where(d => d.id == CurrentPedidoVentaVM.documentID).Select(d => d.estadoproceso).SingleOrDefault();
            // Reads only the estadoproceso column and throws unless it is Procesado. The message
            // uses the enum name, and Enum.GetName returns null for a value outside the enum,
            // which shows as empty text.
            if (estadoProceso != (short)EstadoProcesoSistema.Procesado) { throw new ApplicationException("El documento no está procesado. El estado actual es " + System.Enum.GetName(typeof(EstadoProcesoSistema), estadoProceso)); }
        }

        public async Task ComandoFinalizarEdicionPedido() {

            if (ModoEdicionSoloDirecciones) {
                await ComandoFinalizarEdicionDireccionPedido();
            } else {
                try {
                    ProcesandoOperacion = true;

                    ErroresValidacion.Clear();
                    // Errors are gathered for every item before anything is decided, so the user
                    // sees the problems of all items together.
                    foreach (var itartPedidoVentaVM in CurrentPedidoVentaVM.ItartsPedidoVentaVM) {

                        //Validar con el Filtro Activo
                        if ((int)GestionDespachoPedido.GetFiltroVistaEstadoDocumento(TipoV) != itartPedidoVentaVM.It.estado) { continue; }

                        // A child item (one with OrdenPadre set) is validated against its parent's
                        // extra data, so carrier data entered on the parent covers its children.
                        var itartPedidoVentaPadreVM = itartPedidoVentaVM;
                        if (itartPedidoVentaVM.OrdenPadre != null) {
                            itartPedidoVentaPadreVM = itartPedidoVentaVM.ItartPedidoVentaPadreVM;
                        }
                        // Validation is skipped only when the carrier name, both dates, the guide
                        // number and the external remission number are all empty. If the carrier
                        // name is empty but, for example, a guide number is filled, the item is
                        // still validated.
                        if (string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.NomTransportador)) {
                            if (itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.FechaDespacho == null
                                && itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.FechaEntrega == null
                                && string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.NumeroGuia)
                                && string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.NumExternoRemisionFactura)) //No se llenaron datos de transportadora, se obvia la validación
                            { continue; }
                        }


                        // The first argument tells the validator whether the delivery method is
                        // home delivery.
                        var erroresValidacion = GestionDespachoPedido.ObtenerValidacionesItartPedidoVentaCyrivikDatosExtra(DeliveryMethodSaleOrder == DeliveryMethodSaleOrder.Domicilio, itartPedidoVentaVM.It, itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx);

                        if (!string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.CodCiudad)) {
                            // Drops the first two characters to get the city code, so a
                            // 7-character CodCiudad yields its last 5 characters. A value shorter
                            // than 2 characters makes Substring throw, and the catch below wraps
                            // that.
                            var ciudadDestinoID = itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.CodCiudad.Substring(2, itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.CodCiudad.Length - 2);

                            //Validar que la ciudad exista
                            if (!DC.ciudad.Any(t => t.codigo == ciudadDestinoID)) {
                                erroresValidacion.Add("No se encontró la ciudad Id: " + ciudadDestinoID + " en la base de datos");
                            }
                        }

                        ErroresValidacion.AddRange(erroresValidacion);

                        // An item with errors keeps its edits out of datosextra, but the loop goes
                        // on so the other items are still checked.
                        if (erroresValidacion.Any()) { continue; }

                        if (itartPedidoVentaVM.OrdenPadre != null) {
                            // Copies the parent's extra data into the child's object before it is
                            // stored.
                            GestionDespachoPedido.ActualizarDatosExtraItemPedido(itartPedidoVentaVM.ItartPedidoCyrivikDatosEx, itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx);
                        }

                        // Writes the edited extra-data object into the item entity's datosextra
                        // through DatosExtraHelper. This only changes the tracked entity; nothing
                        // reaches the database until SaveChangesAsync.
                        itartPedidoVentaVM.It.datosextra = DatosExtraHelper.AddObjectToCollection(itartPedidoVentaVM.ItartPedidoCyrivikDatosEx, itartPedidoVentaVM.It.datosextra);

                    }
                    // Saves only when no item produced an error. Changes already applied to valid
                    // items stay in the tracked context, unsaved, when this throws.
                    if (!ErroresValidacion.Any()) {
                        //Persistir Cambios
                        await DC.SaveChangesAsync();
                    } else {
                        var eTotal = String.Empty;
                        foreach (var e in ErroresValidacion) { eTotal += Environment.NewLine + e; }
                        // Joins all errors under one heading, each on its own line.
                        throw new ValidationException("Se detectaron errores de validación." + eTotal);
                    }
                } catch (Exception ex) {
                    // Every exception, including the ValidationException above, is wrapped in an
                    // ApplicationException, so callers find the validation text in InnerException.
                    throw new ApplicationException("Error guardando documento", ex);
                } finally {
                    ProcesandoOperacion = false;
                }
            }
        }

        /// <summary>
        /// The address-only path: every item that is not Cancelado or Entregado needs an address, a
        /// phone and a city that exists. Valid values are copied onto the order's tercero, and the
        /// item's extra data is stored as in the full edit.
        /// </summary>
        public async Task ComandoFinalizarEdicionDireccionPedido() {
            try {
                ProcesandoOperacion = true;
                ErroresValidacion.Clear();
                foreach (var itartPedidoVentaVM in CurrentPedidoVentaVM.ItartsPedidoVentaVM) {
                    if (itartPedidoVentaVM.It.estado == (int)EstadoDocumento.Cancelado || itartPedidoVentaVM.It.estado == (int)EstadoDocumento.Entregado) { continue; } // No se autoriza cambiar la direccion para estos estados

                    var itartPedidoVentaPadreVM = itartPedidoVentaVM;
                    if (itartPedidoVentaVM.OrdenPadre != null) {
                        itartPedidoVentaPadreVM = itartPedidoVentaVM.ItartPedidoVentaPadreVM;
                    }

                    var erroresValidacion = new List<string>();

                    if (string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.Direccion)) {
                        erroresValidacion.Add("No se estableció una dirección válida");
                    } else {
                        // CurrentPedido.tercero is shared by all items, so with several items the
                        // last non-empty value wins. The value is assigned even if another check
                        // on the same item fails.
                        CurrentPedido.tercero.direccion = itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.Direccion;
                    }
                    if (string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.Telefono1)) {
                        erroresValidacion.Add("No se estableció un teléfono válido");
                    } else {
                        CurrentPedido.tercero.telefono = itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.Telefono1;
                    }
                    if (string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.CodCiudad)) {
                        erroresValidacion.Add("No se estableció una ciudad");
                    }


                    if (!string.IsNullOrEmpty(itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.CodCiudad)) {
                        // Strips the first two characters as in the full edit; a code shorter than
                        // 2 characters throws and is wrapped below.
                        var ciudadDestinoID = itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.CodCiudad.Substring(2, itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx.CodCiudad.Length - 2);

                        //Validar que la ciudad exista
                        if (!DC.ciudad.Any(t => t.codigo == ciudadDestinoID)) {
                            erroresValidacion.Add("No se encontró la ciudad Id: " + ciudadDestinoID + " en la base de datos");
                        } else {
                            // Assigns only when the city differs, so an unchanged city leaves the
                            // property untouched.
                            if (CurrentPedido.tercero.ciudadID != ciudadDestinoID) {
                                CurrentPedido.tercero.ciudadID = ciudadDestinoID;
                            }
                        }
                    }

                    ErroresValidacion.AddRange(erroresValidacion);
                    if (erroresValidacion.Any()) { continue; }

                    if (itartPedidoVentaVM.OrdenPadre != null) {
                        GestionDespachoPedido.ActualizarDatosExtraItemPedido(itartPedidoVentaVM.ItartPedidoCyrivikDatosEx, itartPedidoVentaPadreVM.ItartPedidoCyrivikDatosEx);
                    }

                    itartPedidoVentaVM.It.datosextra = DatosExtraHelper.AddObjectToCollection(itartPedidoVentaVM.ItartPedidoCyrivikDatosEx, itartPedidoVentaVM.It.datosextra);
                }

                // One save covers the tercero changes and every item's datosextra; any error
                // across the items blocks the whole save.
                if (!ErroresValidacion.Any()) {
                    //Persistir Cambios
                    await DC.SaveChangesAsync();
                } else {
                    var eTotal = String.Empty;
                    foreach (var e in ErroresValidacion) { eTotal += Environment.NewLine + e; }
                    throw new ValidationException("Se detectaron errores de validación." + eTotal);
                }
            } catch (Exception ex) {
                throw new ApplicationException("Error guardando documento", ex);
            } finally {
                ProcesandoOperacion = false;
            }
        }

        /// <summary>
        /// Moves the selected items to nuevoEstado and adjusts their purchase-order and remission
        /// links. A cancellation needs devolCausalID, and causalCancelacion is applied only when
        /// cancelling.
        /// </summary>
        public async Task ComandoFinalizarCancelacionPedido(EstadoDocumento nuevoEstado, int? devolCausalID, int causalCancelacion) {
            if (nuevoEstado == EstadoDocumento.Cancelado && !devolCausalID.HasValue) {
                throw new ValidationException("Debe elegir una causal");
            }

            var ItartsPedidoVentaSeleccionadosVM = CurrentPedidoVentaVM.ItartsPedidoVentaVM.Where(t => t.sel).ToList();

            if (!ItartsPedidoVentaSeleccionadosVM.Any()) {
                throw new ERP.Core.Exceptions.ValidationException("Debe seleccionar al menos un item para cancelar/actualizar");
            }

            // Throws when every selected item already has nuevoEstado; at least one selected item
            // must differ.
            if (!ItartsPedidoVentaSeleccionadosVM.Any(t => t.sel && !(t.It.estado == (int)nuevoEstado))) {
                throw new ERP.Core.Exceptions.ValidationException("No hay items válidos para cambiar al estado: " + nuevoEstado.GetDescription() + ". Todos los items seleccionados ya tienen ese estado");
            }

            try {
                // Fires once before the work starts. The null-conditional call means having no
                // subscriber is fine.
                NotifyProgress?.Invoke("Ejecutando");

                // Iterates the order's item entities, not the view models, matching them to the
                // selection by id.
                foreach (var it in CurrentPedido.itarts) {

                    if (!ItartsPedidoVentaSeleccionadosVM.Select(t => t.id).Contains(it.id) || (it.estado == (short)nuevoEstado)) { continue; } //Escoger solo itart seleccionados, y omitir los que ya tengan ese estado

                    if (nuevoEstado == EstadoDocumento.Cancelado) {
                        // Convert.ToInt32 unwraps the nullable, which the check at the top
                        // guarantees has a value for a cancellation.
                        it.causalestadoID = Convert.ToInt32(devolCausalID);
                        it.causalcancelacion = (short)causalCancelacion;
                    }

                    // Changes the item state under the context's current user before any link
                    // handling, so the links below are adjusted after the new state is set.
                    await WorkFlowHelper.ChangeStatusItart(DC, CurrentPedido, it, nuevoEstado, DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(-1));

                    // A null result means the item has no link record, so only its state changes.
                    var itpedreladoccediSngl = await UoW.ItPedRelaDocCediRepo.GetItPedRelaDocCediAsync(it.id);
                    if (itpedreladoccediSngl != null) {
                        //Verificar si está asociado a una OC, en estados EnTransitoVenta o ParcAsociadoOc seleccionados, para actualizar las cantidades en la OC
                        if (itpedreladoccediSngl.itordcompraID != null) {
                            var itcompSngl = DC.itart.Include(t => t.documento).Include(t => t.itordcomprarelaitpedidos_itordcompraID).Where(itcomp => itcomp.id == itpedreladoccediSngl.itordcompraID).SingleOrDefault();

                            if (itcompSngl != null) {
                                // Moving to EnTransitoCedi unlinks the purchase-order item if that
                                // item is Creado or Procesado. In any other state the command
                                // throws, and nothing is saved because the single save comes at
                                // the end.
                                if (nuevoEstado == EstadoDocumento.EnTransitoCedi) {
                                    switch ((EstadoDocumento)itcompSngl.estado) {
                                        case EstadoDocumento.Creado:
                                        case EstadoDocumento.Procesado:
                                            //EL ITEM QUE SE DESPACHA YA ESTÁ ASOCIADO A ORDEN DE COMPRA Y LA ORDEN DE COMPRA SE ENCUENTRA EN LOS ESTADOS CREADO O PROCESADO, SE DESASOCIA ORDEN DE COMPRA DE ITEM PEDIDO VENTA
                                            itpedreladoccediSngl.itordcompra = null;
                                            itpedreladoccediSngl.itordcompraID = null;
                                            break;
                                        default:
                                            throw new ApplicationException($"El item de pedido que desea liberar se encuentra asociado a la orden de compra: {itcompSngl.documento.tipo}-{itcompSngl.documento.numero}, que está en el estado: {((EstadoDocumento)itcompSngl.estado).GetDescription()}. Antes de realizar la acción actual, debe retirar el item del pedido de la orden de compra");
                                    }
                                } else if (nuevoEstado == EstadoDocumento.Cancelado) {
                                    //EL ITEM SE CANCELÓ, SE LIBERAN LAS CANTIDADES CRUZADAS DE LA ORDEN DE COMPRA ASOCIADA Y SE PONE EN RECEPCIÓN DE COMPRA INICIADA
                                    if (itcompSngl.cantcruza >= it.cantidad) {
                                        itcompSngl.cantcruza = (itcompSngl.cantcruza ?? 0) - it.cantidad;
                                        await WorkFlowHelper.ChangeStatusItart(DC, itcompSngl.documento, itcompSngl, EstadoDocumento.EnRecepcComp, DC.CurrentUser, "Por cancelación de pedido relacionado, dejando item nuevamente en recepcion de compra iniciada y dejando la cantidad cruzada disminuída", null);
                                    }

                                }
                            }
                        }

                        // On cancellation the remission link is removed. The matching relation row
                        // is taken out of both the navigation collection and the context set, and
                        // then itremicompraID is cleared.
                        if (nuevoEstado == EstadoDocumento.Cancelado && itpedreladoccediSngl.itremicompraID != null) {
                            //EL ITEM DEL PEDIDO ESTABA RELACIONADO CON UNA REMISION A TIENDA, SE INVALIDA LA RELACIÓN, ESTO AL NO PASAR AL ESTADO EN EL CEDI [EnTransitoCedi]
                            var itremicompraSngl = DC.itart.Where(itremicompra => itremicompra.id == itpedreladoccediSngl.itremicompraID).SingleOrDefault();
                            if (itremicompraSngl != null) {
                                // SingleOrDefault throws if more than one relation row points at
                                // this order item.
                                var itordcomprarelaitpedidoSngl = itremicompraSngl.itordcomprarelaitpedidos_itordcompraID.Where(t => t.itpedID == it.id).SingleOrDefault();
                                if (itordcomprarelaitpedidoSngl != null) {
                                    itremicompraSngl.itordcomprarelaitpedidos_itordcompraID.Remove(itordcomprarelaitpedidoSngl);
                                    DC.itordcomprarelaitpedido.Remove(itordcomprarelaitpedidoSngl);
                                }
                            }

                            itpedreladoccediSngl.itremicompraID = null;
                        }

                    }

                }

                // Runs after all per-item changes so that kit items reflect their components' new
                // states.
                await ERP.Core.WorkFlowHelper.SincronizarEstadoItartsKit(DC, CurrentPedido, DC.GetDateTimeWithElapsedTime(-1), DC.CurrentUser);

                // The order header changes state only when every item now has nuevoEstado. For a
                // cancellation the cause is then also recorded on the document.
                if (CurrentPedido.itarts.All(t => t.estado == (short)nuevoEstado)) {
                    WorkFlowHelper.ChangeStatusDocument(DC, CurrentPedido, nuevoEstado, null, DC.CurrentUser);
                    if (nuevoEstado == EstadoDocumento.Cancelado) {
                        CurrentPedido.devolcausalID = devolCausalID;
                    }
                }

                // Builds a process that releases the stock reserved for the selected Normal-type
                // items. The filter checks only selection and type, so it includes selected items
                // skipped above because they already had nuevoEstado.
                var procesoReserv = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoPedidoVenta() {
                    TipoDocID = CurrentPedido.tipo,
                    NumeroDoc = CurrentPedido.numero,
                    DocumentoID = CurrentPedido.id,
                    LiberarSeparado = true,
                    ItartsIdsALiberar = CurrentPedido.itarts.Where(it => ItartsPedidoVentaSeleccionadosVM.Select(t => t.id).Contains(it.id) && it.tipoit == (byte)TipoIt.Normal).Select(it => it.id).ToList()
                }, DC.CurrentUser);

                var procesosReserv = new List<proceso>();
                procesosReserv.Add(procesoReserv);

                // The only persistence point for this command: it saves the document together with
                // the release process.
                await new DocSaveManager(UoW, CurrentPedido).SaveDocumentAsync(false, TipoConsec: TipoConsecNuevoDoc.Submit, procesos: procesosReserv);
            } catch (ValidationException vex) {
                throw vex;
            } catch (Exception ex) {
                throw new Exception("Error cancelando documento", ex);
            }
        }

    }
}
