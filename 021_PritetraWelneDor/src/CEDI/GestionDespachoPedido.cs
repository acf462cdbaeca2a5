/*
 * Loads sales order lines, called itart here, together with their links to purchase, receipt and
 * dispatch-remission lines, and attaches them to PedidoVentaResult objects. It moves lines between
 * workflow states through AprobacionAutom and reactivates separated lines. It generates remissions
 * for direct-dispatch lines, one document at a time, each in its own unit of work and transaction.
 * It imports dispatch data from an Excel sheet into each line's extra data after validating it.
 * Most methods read and save through the context and unit of work given to the constructor.
 * InitializeOrderTransaction needs a transaction already open on DC, and GetPedidoVentaResults
 * builds the results that GetItartPedidoVentaResults fills.
 */
using ERP.DAL.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ERP.Entities;
using static ERP.Constants.ConstantsEnums;
using static ERP.Core.DatosExtra.DatosExtraHelper;
using System.Threading.Tasks;
using System.Linq;
using ERP.DAL.Repositories;
using ERP.Entities.Results.Document;
using ERP.Core.Exceptions;
using Fennetix.Common.Serialization;
using ERP.Core;
using ERP.Core.DatosExtra;
using static ERP.Constants.ConstantsHelper;
using ERP.Constants;
using ERP.Constants.CEDI;
using Fennetix.Common.Data.Core;
using Microsoft.EntityFrameworkCore;
using System.Data;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using System.Diagnostics;
using ClosedXML.Excel;

namespace Pritetra.WelneDor.CEDI
{   
    public partial class GestionDespachoPedido
    {
        /// <summary>
        /// Context taken from the constructor's unit of work, so queries and saves here share
        /// change tracking with UoW.
        /// </summary>
        public ERPContext DC;

        /// <summary>
        /// Shared unit of work: it is handed to every AprobacionAutom built in
        /// ChangeStatusSalesOrder and saved at the end of that method.
        /// </summary>
        private UnitOfWorkEF UoW;

        /// <summary>
        /// Factory for fresh units of work. RemisionarPedidosDeDespachoDirectoPendientes opens one
        /// per document, UpdateSalesOrderFromExcel opens one for the import, and ProcessTaskManager
        /// receives it.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;

        /// <summary>
        /// UpdateSalesOrderFromExcel reads this to decide whether direct-dispatch validation rules
        /// apply. ChangeStatusSalesOrder takes its own delivery method argument instead.
        /// </summary>
        public DeliveryMethodSaleOrder DeliveryMethodSaleOrder { get; set; }

        public DateTime? FiltroFechaEstadoDesde { get; set; }
        public DateTime? FiltroFechaEstadoHasta { get; set; }

        /// <summary>
        /// Copied into every AprobacionAutom created while generating direct-dispatch remissions,
        /// so all remissions in one run share this date.
        /// </summary>
        public DateTime? FechaParaNuevaRemisionDespachoPedidoDirecto { get; set; }
        private bool ModoEdicionSoloDirecciones { get; set; }

        /// <summary>
        /// DC is read from the given unit of work, so both always point to the same context.
        /// </summary>
        public GestionDespachoPedido(
            DeliveryMethodSaleOrder deliveryMethodSaleOrder
            ,bool modoEdicionSoloDirecciones
            ,UnitOfWorkEF UoW
            ,Func<UnitOfWorkEF> delegateCreateUoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = delegateCreateUoW;
            DeliveryMethodSaleOrder = deliveryMethodSaleOrder;
            this.ModoEdicionSoloDirecciones = modoEdicionSoloDirecciones;
        }

        /// <summary>
        /// Signature of the progress messages raised while remissions are generated.
        /// </summary>
        public delegate void InfoProcesoEventHandler(string mensaje);
        public event InfoProcesoEventHandler InfoProceso;
        private void OnInfoProceso(string mensaje)
        {
            // The null-conditional call lets the method run when nothing is subscribed.
            this.InfoProceso?.Invoke(mensaje);
        }


        /// <summary>
        /// Maps a dispatch-management view to the document state that view lists, comparing one
        /// case after another.
        /// </summary>
        public ERP.Constants.EstadoDocumento GetFiltroVistaEstadoDocumento(OrderDispatchManagementView orderDispatchManagementView)
        {
            if(orderDispatchManagementView == OrderDispatchManagementView.AprobarCreditoBodega)
            {
                return EstadoDocumento.AprobadoCreditoBodega;
            }else if(orderDispatchManagementView == OrderDispatchManagementView.PesajeUnidad)
            {
                return EstadoDocumento.PesajeUnidad;
            }
            else if(orderDispatchManagementView == OrderDispatchManagementView.DemoraCompra)
            {
                return EstadoDocumento.DemoraCompra;
            }
            else if(orderDispatchManagementView == OrderDispatchManagementView.Separado)
            {
                return EstadoDocumento.Separado;
            }
            else if(orderDispatchManagementView == OrderDispatchManagementView.Facturado)
            {
                return EstadoDocumento.Facturado;
            }
            else if(orderDispatchManagementView == OrderDispatchManagementView.FacturacionDespachoDirecto)
            {
                return EstadoDocumento.FacturacionDespachoDirecto;
            }
            else if(orderDispatchManagementView == OrderDispatchManagementView.ReservadaSalida)
            {
                return EstadoDocumento.ReservadaSalida;
            }
            else if(orderDispatchManagementView == OrderDispatchManagementView.Despachado)
            {
                return EstadoDocumento.Despachado;
            }
            // A view with no case above falls through to the zero value of EstadoDocumento.
            return (EstadoDocumento)0;

        }


        /// <summary>
        /// Builds one PedidoVentaResult per given id, in the order given, and fills each one with
        /// its lines through GetItartPedidoVentaResults. Duplicate ids give separate results that
        /// share the same line objects.
        /// </summary>
        public async Task<List<PedidoVentaResult>> GetPedidoVentaResults(EstadoDocumento[] estadosdoc, int? ordenCompraID = null, List<int> documentIds = null, bool entidadCompleta = false,string ordenCompraProveedorID = null)
        {
            List<PedidoVentaResult> list = null;

            // The id list is required. An empty list gives an empty result list, because the line
            // query then matches nothing.
            if(documentIds == null)
            {
                throw new ArgumentNullException("No se especificó el parametro pedidoVentaResults");
            }

            list = documentIds.Select(id => new PedidoVentaResult() { documentID = id }).ToList();

            // Only the side effects on the entries of list are used. The flat line list that the
            // call returns is discarded.
            await this.GetItartPedidoVentaResults(list, estadosdoc, ordenCompraID, entidadCompleta, ordenCompraProveedorID);

            return list;
        }

        /// <summary>
        /// Lines of the given sales orders, narrowed to the given line states when there are any,
        /// to the lines tied to the purchase order document ordenCompraID when given, and to the
        /// lines tied to purchase orders of the supplier ordenCompraProveedorID when given.
        /// </summary>
        private IQueryable<itart> GetItartFilterQuery(EstadoDocumento[] estadosItDoc, List<int> documentIds, int? ordenCompraID, string ordenCompraProveedorID)
        {
            IQueryable<itart> query = DC.itart.Where(it => documentIds.Contains(it.documentID));
            // A null or empty array means no state filter, so lines in every state are returned.
            if (estadosItDoc != null && estadosItDoc.Length > 0)
            {
                // Line states are stored as short, so the enum values are converted before they
                // are used in the Contains filter.
                var estados = estadosItDoc.Select(e => (short)e).ToList();
                query = query.Where(it => estados.Contains(it.estado));
            }
            if (ordenCompraID != null)
                query = query.Where(it => it.itpedreladoccedi.itordcompra.documentID == ordenCompraID);
            if (!string.IsNullOrEmpty(ordenCompraProveedorID))
                query = query.Where(it => it.itpedreladoccedi.itordcompra.documento.terceroID1 == ordenCompraProveedorID);
            return query;
        }

        /// <summary>
        /// Runs one query for the lines of all the given results. It then spreads the lines over
        /// their results, links each kit component to its parent line and attaches cloned extra
        /// data. It returns the flat list, and the lines also appear in each result's
        /// ItartPedidoVentaResults.
        /// </summary>
        public async Task<List<ItartPedidoVentaResult>> GetItartPedidoVentaResults(List<PedidoVentaResult> pedidoVentaResults,EstadoDocumento[] estadosItDoc = null,int? ordenCompraID = null,bool entidadCompleta = false,string ordenCompraProveedorID = null)
        {
            if (pedidoVentaResults == null)
            {
                throw new ArgumentNullException("No se especificó el parametro pedidoVentaResults");
            }

            var itFilterQuery = this.GetItartFilterQuery(estadosItDoc,
                pedidoVentaResults.Select(t => t.documentID).ToList(), ordenCompraID,ordenCompraProveedorID);
            

            // Lines are ordered by document number and then by their position. Because the later
            // Where keeps this order, each result's binding list is in position order.
            var itFilterorderedQuery = itFilterQuery.OrderBy(it => it.documento.numero).ThenBy(it => it.orden);

            // The projection runs as a single query. DiasEstadoActual counts days from fechaestado
            // to now and is 0 when there is no fechaestado. refprovee is always null. The nested
            // PedidoVentaResult only carries the document's datosextra until it is replaced below.
            // ItartFull holds the tracked entity only when entidadCompleta is true.
            var itsDocss = await itFilterorderedQuery.Select(it => new ItartPedidoVentaResult()
            {
                articuloID = it.articuloID,
                bodegaID = it.bodegaID,
                cantidadpres = it.cantidadpres,
                cantidadsugerida = it.cantidadsugerida.GetValueOrDefault(),
                clienteID = it.documento.terceroID1,
                datosextra = it.datosextra,
                DespachoDirecto = it.despachodirecto.GetValueOrDefault(),
                Estado = (EstadoDocumento)it.estado,
                DiasEstadoActual = it.fechaestado != null ? (int)DateHelper.DateDiff(DateHelper.DateInterval.Day, (DateTime)it.fechaestado, DateTime.Now) : 0,
                estadonom = ConstantsHelper.GetDescription((Enum)(EstadoDocumento)it.estado),
                documentID = it.documentID,
                fecha = it.documento.fecha,
                id = it.id,
                nomarticulo = it.articulo.detalle,
                nombodega = it.bodega.nombre,
                Numero = it.documento.numero,
                NumExterno = it.documento.numexterno,
                orden = it.orden,
                OrdenPadre = it.ordenpadre,
                presentacion = it.presentacion,
                refprovee = null,
                Tipo = it.documento.tipo,
                tiponumeropedido = it.documento.tipo + " - " + it.documento.numero,
                PedidoVentaResult = new PedidoVentaResult()
                {
                    datosextra = it.documento.datosextra,
                },
                ItartFull = entidadCompleta ? it : null,

                ItOrdCompraID = it.itpedreladoccedi.itordcompraID,
                ItOrdCompraTipoNumero = it.itpedreladoccedi.itordcompra.documento.tipo + " - " + it.itpedreladoccedi.itordcompra.documento.numero,
                OrdenCompraFecha = (DateTime?)it.itpedreladoccedi.itordcompra.documento.fecha,
                ItCompraID = it.itpedreladoccedi.itcompraID,
                ItRemiDespachoID = it.itpedreladoccedi.itremidespID,
                ItRemisionCompraID = it.itpedreladoccedi.itremicompraID,
                ItDevoRemiDespID = it.itpedreladoccedi.itdevolremidespID
            }).ToListAsync();

            // Each result gets a new binding list with only its own document's lines, so any
            // previous list is replaced.
            foreach (var pedidoVentaResult in pedidoVentaResults)
            {
                pedidoVentaResult.ItartPedidoVentaResults = new BindingList<ItartPedidoVentaResult>(
                    itsDocss.Where(t => t.documentID == pedidoVentaResult.documentID).ToList());

                // The document's datosextra comes from the first line's temporary holder. A result
                // with no matching lines keeps whatever datosextra it already had.
                if(pedidoVentaResult.ItartPedidoVentaResults.Any())
                {
                    pedidoVentaResult.datosextra = pedidoVentaResult.ItartPedidoVentaResults.First().PedidoVentaResult.datosextra;
                }

                foreach (var itPedResult in pedidoVentaResult.ItartPedidoVentaResults)
                {

                    // Replaces the temporary holder with the real result, so every line of a
                    // document points to the same parent object.
                    itPedResult.PedidoVentaResult = pedidoVentaResult;

                    // OrdenPadre marks a kit component and names the orden of its parent in the
                    // same document. Single throws if the parent is not among the loaded lines,
                    // for example when the state filter removed it, or if two lines share that
                    // orden.
                    if (itPedResult.OrdenPadre != null)
                    {
                        itPedResult.ItartPedidoVentaPadreResult = pedidoVentaResult.ItartPedidoVentaResults.Single(t => t.orden == itPedResult.OrdenPadre);
                    }


                    // Missing line or document extra data is replaced by an empty object, so
                    // ItartPedidoCyrivikExtraResult and its nested document result are never null.
                    ItartPedidoVentaCyrivikDatosExtra itDatEx =
                        DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(itPedResult.datosextra);

                    if(itDatEx == null)
                    {
                        itDatEx = new ItartPedidoVentaCyrivikDatosExtra();
                    }

                    PedidoVentaCyrivikDatosExtra
                   ped =  DatosExtraHelper.FindObject<PedidoVentaCyrivikDatosExtra>(itPedResult.PedidoVentaResult.datosextra);

                    if(ped == null)
                    {
                        ped = new PedidoVentaCyrivikDatosExtra();
                    }

                    // Clones are attached, so editing the result objects does not change the
                    // objects parsed from datosextra.
                    itPedResult.ItartPedidoCyrivikExtraResult = itDatEx.CloneTo<ItartPedidoCyrivikDatosExtraResult>();
                    itPedResult.ItartPedidoCyrivikExtraResult.PedidoCyrivikDatosExtraResult = ped.CloneTo<PedidoCyrivikDatosExtraResult>();
                }
            }

            return itsDocss;
            
        }
        
        /// <summary>
        /// Must be called inside a transaction that is already open on DC. It checks that the
        /// document still has the row version held by pedidoOriginal and that its processing state
        /// is Procesado. It rolls the transaction back and throws if either check fails.
        /// </summary>
        public async Task InitializeOrderTransaction(documento pedidoOriginal)
        {
            var trans = DC.Database.CurrentTransaction;
            if (trans == null)
            {
                throw new ApplicationException("Debe inicializar una transacción previamente antes de usar este método InitializePurchaseTransaction");
            }

            //Este fragmento sirve para inicializar la base de datos y el objeto entidad en el estado en donde ambos son el mismo
            // para poder saber si en el tiempo que tardas en realizar el proceso fuiste el unico en modificarlo o no
            int regAfect =
               await DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estado=documento.estado " +
                   "FROM documento inner join documento espejo ON espejo.id=documento.id " +
                   "WHERE documento.id={0} AND espejo.versionfila={1}  "
                   , pedidoOriginal.id, pedidoOriginal.versionfila);
            // No row is updated when the stored versionfila differs from the entity's, for example
            // after another user saved the document. That counts as a concurrent change.
            if (regAfect == 0)
            {
                trans.Rollback();

                throw new ApplicationException("Otro usuario modificó concurrentemente este documento. Se perderán los datos realizados por el usuario actual");
            }

            // The entity's original values are reset to what the database now holds, so later
            // saves compare against the row as it stands after the update above. The current,
            // edited values are left alone.
            var ent = DC.Entry(pedidoOriginal);
            var currentValues = ent.OriginalValues;
            var dbValues = await ent.GetDatabaseValuesAsync();
            currentValues.SetValues(dbValues);



            // A document that is not fully processed is refused, and the transaction is rolled
            // back before the exception is thrown.
            if (pedidoOriginal.estadoproceso != (int)EstadoProcesoSistema.Procesado)
            {
                trans.Rollback();

                throw new ApplicationException($"El documento {pedidoOriginal.tipo}-{pedidoOriginal.numero} no está procesado. Se omitirá la acción..");
            }
        }


        /// <summary>
        /// For each line of the order currently in fromState, applies the transition asked for by
        /// toNewState. Combinations without a branch leave the line untouched. Kit states and the
        /// document's observation and states are settled once after the loop, followed by a single
        /// save.
        /// </summary>
        public async Task ChangeStatusSalesOrder(PedidoVentaResult pedidoVentaResult, EstadoDocumento fromState, EstadoDocumento toNewState, DeliveryMethodSaleOrder deliveryMethodSaleOrder)
        {

            // Deferred query, evaluated when the loop starts over the in-memory result lines.
            var itsFromStateDoc = pedidoVentaResult.ItartPedidoVentaResults.Where(t => t.Estado == fromState);

            // FirstAsync throws if the document no longer exists.
            var pedidoSale = await DC.documento.FirstAsync(t => t.id == pedidoVentaResult.documentID);

            // One AprobacionAutom serves every line, so the work it gathers is finished by the
            // calls after the loop.
            var aprobAutom = new AprobacionAutom(UoW, DelegateCreateUoW);
            var itDocActualizarIds = new List<int>();

            foreach (var itRes in itsFromStateDoc)
            {

                // The parent line of a kit component, found by orden. For a line without
                // OrdenPadre nothing matches, so itpedADevolverId stays null.
                var itpedADevolverResult = pedidoVentaResult.ItartPedidoVentaResults.
                    FirstOrDefault(t => t.orden == itRes.OrdenPadre);

                int? itpedADevolverId = null;

                if (itpedADevolverResult != null)
                {
                    itpedADevolverId = itpedADevolverResult.id;
                }

                // Loads the tracked entity, so the changes made by the workflow calls are picked
                // up by the final save.
                var itart = await DC.itart.FirstAsync(t => t.id == itRes.id);

                switch (fromState)
                {
                    case EstadoDocumento.PesajeUnidad:
                        if (toNewState == EstadoDocumento.Rechazado)
                        {
                            await aprobAutom.RechazarPesajeDeUnidadAsync(itart,
                                itpedADevolverId, null, false, null, false);
                        }
                        else if (toNewState == EstadoDocumento.Separado)
                        {
                            // The line is marked as processed before it is moved to Separado.
                            itart.estadoproceso = (short)EstadoProcesoSistema.Procesado;

                            bool itart_ActualizarDocYO =
                               await ERP.Core.WorkFlowHelper.ChangeStatusItart(DC, pedidoSale,
                                itart, EstadoDocumento.Separado, DC.CurrentUser, "Cierre automático de actualización de pedido de venta", DC.GetDateTimeWithElapsedTime(-1), false, string.Empty);
                        }

                        break;

                    case EstadoDocumento.Separado:
                        if (toNewState == EstadoDocumento.Rechazado)
                        {
                            await aprobAutom.RechazarItSeparadoAsync(itart, itpedADevolverId, null, -1, false, null, null, null, false, false, true);
                        }
                        else if (toNewState == EstadoDocumento.AprobadoCreditoBodega)
                        {
                            // Separated quantities cannot be released back to credit approval
                            // while the delivery method is NoDespachado.
                            if (deliveryMethodSaleOrder == DeliveryMethodSaleOrder.NoDespachado)
                            {
                                throw new ApplicationException("El modo de entrega actual es 'No despachado', no se pueden liberar las cantidades separadas");
                            }

                            aprobAutom.RechazarItSeparado_EliminarSeparado_DejarActivo(itart, null);
                        }
                        break;

                    case EstadoDocumento.AprobadoCreditoBodega:
                        if (toNewState == EstadoDocumento.Rechazado)
                        {
                            if(itRes.PedidoVentaResult.ItartPedidoVentaResults.Any(t => t.Estado == EstadoDocumento.AprobadoCreditoBodega) == false)
                            {
                                // The order's payment form is loaded. Its contraentrega flag turns
                                // on receipt validation for cash-on-delivery orders. FirstAsync
                                // throws if the payment form is missing.
                                ERP.Entities.forpago f = await DC.forpago.FirstAsync(t=> t.id == pedidoSale.FormaPagoID);

                                AprobacionAutomParamContainer acParamsContainer =
                                    new AprobacionAutomParamContainer(UoW, EstadosFludoc.PedidoAFactura.Codigo,
                                    opPedidoContraEntregaPagada_ValidarRecibo: f.contraentrega, ControlFilaActual: null); 
                                
                                var aprobAutomPedido = new AprobacionAutom(UoW, DelegateCreateUoW, aprobacionAutomParamContainer: acParamsContainer);
                                // Direct-dispatch handling is enabled only when the order uses the
                                // PedidoDespachoDirecto delivery method.
                                aprobAutomPedido.GestionaPedidoDespachoDirecto = deliveryMethodSaleOrder == DeliveryMethodSaleOrder.PedidoDespachoDirecto;
                                try
                                {
                                    await aprobAutomPedido.AprobarPedidoVentaAsync(itart, aprobAutomPedido.DelegateCreateUow);
                                }
                                catch (ApplicationException ax)
                                {
                                    // A concurrency conflict does not stop the loop. It is
                                    // recorded on the line's extra data as a
                                    // PedidoVentaTransicionInvalida note, saved, and the loop
                                    // moves to the next line. Any other application exception is
                                    // rethrown.
                                    if (GestionArchivos.IsValidEntityFrameworkConcurrencyException(ax))
                                    {
                                        itart.datosextra = AddObjectToCollection(new PedidoVentaTransicionInvalida()
                                        {
                                            Exception = "Otro usuario modificó el documento al mismo tiempo. Registro omitido",
                                        }, itart.datosextra);

                                        // This save also writes every change pending on the shared
                                        // unit of work up to this line, not only the note.
                                        UoW.SaveChanges();
                                        continue;
                                    }
                                    else
                                    {
                                        throw;
                                    }
                                }
                            }else
                            {
                                // Otherwise the line is passed to Devolver together with its
                                // parent line id, when it has one.
                                aprobAutom.Devolver(itart, itpedADevolverId);
                            }
                            
                        }
                        break;
                    case EstadoDocumento.DemoraCompra:
                        if (toNewState == EstadoDocumento.Rechazado)
                        {
                            await aprobAutom.RechazarItDemoraCompraAsync(itart, itpedADevolverId, null, false, null);
                        }
                        else if(toNewState == EstadoDocumento.Cancelado)
                        {
                            await aprobAutom.CancelarItPedConReferenciaFaltanteAsync(itart, itpedADevolverId, null);
                        }
                        break;
                }
            }
            

            
            // Runs after all lines so that kit parents and the document's observation reflect
            // every transition made in the loop.
            aprobAutom.SincronizarEstadoItartsKit();           

            aprobAutom.ActualizarObservacionDocYValidarEstados();
            

            // If an exception escapes the loop, this save is never reached. Only a save made in
            // the concurrency branch above has been written.
            UoW.SaveChanges();
        }

        /// <summary>
        /// Puts the given lines back in Activado with the processing state cleared, so they can be
        /// separated again. It clears their direct-dispatch links, syncs kit states, recomputes the
        /// document state from all its lines and saves.
        /// </summary>
        public async Task ReasignarSeparadoExtra(documento documentoVenta,List<itart> itartsParaSepararDeNuevo)
        {
            string observacionNuevoEstado = "Activado para reasignar extra";
            var nuevoestado = EstadoDocumento.Activado;
            if (nuevoestado == EstadoDocumento.Activado)
            {
                documentoVenta.sincronizado = false;
            }

            foreach (var it in itartsParaSepararDeNuevo)
            {
                // The processing state is reset to 0 before the state change.
                it.estadoproceso = 0;

                await ERP.Core.WorkFlowHelper.ChangeStatusItart(DC,
                            documentoVenta, it, nuevoestado, DC.CurrentUser, observacionNuevoEstado, DC.GetDateTimeWithElapsedTime(-1), true);

                //dejamos en null los campos de despacho directo para que se pueda realizar de nuevo el proceso de separado y despachar desde bodega
                if (it.despachodirecto != false)
                {
                    it.despachodirecto = null;

                    // If there is no relation row for the line, only the flag is cleared.
                    var itpedreladoccedi = UoW.ItPedRelaDocCediRepo.GetItPedRelaDocCedi(it.id);
                    if (itpedreladoccedi != null)
                    {
                        itpedreladoccedi.itremidespID = null;
                        itpedreladoccedi.itcompraID = null;
                    }
                }
            }

            await ERP.Core.WorkFlowHelper.SincronizarEstadoItartsKit(DC, documentoVenta, DC.GetDateTimeWithElapsedTime(-1), DC.CurrentUser);


                        
            // The document takes the lowest state allowed by the approval flow across all of its
            // lines. This reads documentoVenta.itarts, so those lines must be reachable from the
            // entity.
            var estadoDestino = ERP.Core.WorkFlowHelper.
                GetMinimiunStatusForDocumentInSalesOrderApprovalFlow(documentoVenta, documentoVenta.itarts.ToList());
            ERP.Core.WorkFlowHelper.ChangeStatusDocument(
                DC,
                documentoVenta,
                estadoDestino,
                DC.CurrentUser, observacionNuevoEstado
            );

            await DC.SaveChangesAsync();
        }


        public async Task LiberarSeparadoYDejarEnEstadoActivo(documento documentoVenta,
            List<itart> itartsParaLiberarSeparadoYDejarActivo)
        {
            throw new Exception("Funcionalidad no terminada. No usarla");
        }

        /// <summary>
        /// Generates remissions for the given direct-dispatch lines, grouped by document. Each
        /// document is handled in its own unit of work and transaction. A document that was changed
        /// concurrently or is not processed is logged and skipped. Documents already committed stay
        /// committed if a later one throws. Pending scheduled tasks run at the end.
        /// </summary>
        public async Task RemisionarPedidosDeDespachoDirectoPendientes(List<int> itartsPedidoIds)
        {
           

            // Joins each requested line to its document and captures the document's versionfila
            // before any work starts. That version is what the concurrency check below compares
            // against.
            var lstDocsAntes = UoW.DC.itart.Join(this.UoW.DC.documento,
               it => it.documentID,
               d => d.id,
               (it, d) => new { it, d })
               .Where(h => itartsPedidoIds.Contains(h.it.id))
               .Select(itd => new
               {
                   documentID = itd.it.documentID,
                   itpedID = itd.it.id,
                   tipo = itd.d.tipo,
                   numero = itd.d.numero,
                   versionfila = itd.d.versionfila
               }).ToList();

            var itDocRemisionar = lstDocsAntes.GroupBy(itd => new { itd.documentID,  itd.tipo, itd.numero }).Select(
                Group => new {
                    documentID = Group.Key.documentID,
                    tipo = Group.Key.tipo,
                    numero = Group.Key.numero,
                    Group = Group
                }).ToList();


            // A single parameter container is shared by the AprobacionAutom of every document. Tax
            // and balance reconciliation is switched off for it.
            var aprobAutomParamContainer = new AprobacionAutomParamContainer(
                                    UoW,
                                    aprobacionAutomaticaCampoTabla: EstadosFludoc.PedidoAFactura.Codigo,
                                    opConciliaImpuestosSaldos: false,
                                    ControlFilaActual: null
                                );

            foreach (var it in itDocRemisionar)
            {
                AprobacionAutom aprobAutomPedido = null;

                // A fresh unit of work per document keeps the change tracking of one document
                // apart from the next.
                using (var uofw = this.DelegateCreateUoW())
                {
                    aprobAutomPedido = new AprobacionAutom(uofw, this.DelegateCreateUoW, aprobAutomParamContainer);

                    aprobAutomPedido.GestionaPedidoDespachoDirecto = true;

                    //queremos que la sobreescritura de la fecha de remision de despacho directo sea global para todos los datos que se actualizen
                    //por ese motivo le ponemos un objeto de fecha de cotensto y lo modificamos aqui.
                    aprobAutomPedido.FechaParaNuevaRemisionDespachoPedidoDirecto = FechaParaNuevaRemisionDespachoPedidoDirecto;

                    using (var trans = uofw.DC.Database.BeginTransaction())
                    {
                        //Este fragmento sirve para inicializar la base de datos y el objeto entidad en el estado en donde ambos son el mismo
                        // para poder saber si en el tiempo que tardas en realizar el proceso fuiste el unico en modificarlo o no
                        var regAfect =
                           uofw.DC.Database.ExecuteSqlRaw("UPDATE dbo.documento SET estado=documento.estado " +
                               "FROM documento inner join documento espejo ON espejo.id=documento.id " +
                               "WHERE documento.id={0} AND espejo.versionfila={1} AND documento.estadoproceso={2} "
                               , it.documentID, it.Group.First().versionfila,
                               (int)EstadoProcesoSistema.Procesado);

                        // continue leaves the using block without Commit, so disposing the
                        // transaction rolls it back and the next document is processed.
                        if (regAfect == 0)
                        {
                            Trace.TraceInformation($"El documento {it.tipo}-{it.numero} no está procesado o se modificó concurrentemente por otro usuario. Se omitirá la generación de la remision...");
                            continue;
                        }

                        OnInfoProceso($"Remisionando {it.tipo}-{it.numero}");

                        var lstitIDs = it.Group.Select(it => it.itpedID).ToList();

                        if (lstitIDs.Any() == false)
                        {
                            continue;
                        }

                        var documento = await aprobAutomPedido.ConvertirPedidoAFacturaORemisionAsync(EstadoDocumento.ReservadaSalida, false, it.documentID, lstitIDs);

                        // The bulk save runs inside the open transaction, so nothing is kept for
                        // this document unless the Commit below is reached.
                        await uofw.BulkSaveChangesAsync(false);

                        trans.Commit();
                    }
                }
            }

            OnInfoProceso("Ejecutando procesos pendientes..");
            // After all documents, pending scheduled tasks are loaded and run with fresh units of
            // work from the same factory.
            var taskMAnger = new ProcessTaskManager(() => this.DelegateCreateUoW());
            await taskMAnger.LoadTasksSchedulers();

        }


        /// <summary>
        /// Imports dispatch data from the sheet into the datosextra of the imported lines and
        /// copies it to their kit components. It saves only if no validation error was recorded. It
        /// returns the loaded lines, or an empty list when the import fails or the current view is
        /// Separado.
        /// </summary>
        public async Task<List<itart>> UpdateSalesOrderFromExcel(ExcelFileIntegration<ItartPedidoVentaPlanillaDespachoExcel> excelFileIntegrationItPedidoVentaPlanillaDespacho,
            EstadoDocumento vistaActualEstadoDocumento)
        {
            List<itart> itsToSave = new List<itart>();
            if (await excelFileIntegrationItPedidoVentaPlanillaDespacho.Import())
            {
                // A new unit of work is used, and the local UoW inside the block hides the field
                // of the same name, so these changes do not touch the shared context.
                var UoWIntegration = this.DelegateCreateUoW();

                using (var UoW = UoWIntegration)
                {
                    List<ItartPedidoVentaPlanillaDespachoExcel> planillaDespachoExcel;

                    // In the Separado view nothing is loaded or saved.
                    if (vistaActualEstadoDocumento != EstadoDocumento.Separado)
                    {
                        var itartImportadoIds = excelFileIntegrationItPedidoVentaPlanillaDespacho.DataImport.Select(r => r.id);
                        var documentoIds = await UoW.DC.itart.Where(it => itartImportadoIds.Contains(it.id))
                            .Select(it => new { it.id, it.documentID, it.orden }).ToListAsync();

                        var documentoIdsEnFilter = documentoIds.Select(t => t.documentID);
                        // The orden of each imported line is used as a parent orden, to pull in
                        // kit components of those lines.
                        var ordenePadres = documentoIds.Select(t => (int?)t.orden).ToList();

                        // Loads, tracked, the imported lines plus every line in the same documents
                        // whose parent orden matches an imported line's orden.
                        itsToSave = await UoW.DC.itart.
                            Where(it => documentoIdsEnFilter.Contains(it.documentID)  
                                && (itartImportadoIds.Contains(it.id)  || ordenePadres.Contains(it.ordenpadre)))
                                .ToListAsync();

                        planillaDespachoExcel = excelFileIntegrationItPedidoVentaPlanillaDespacho.DataImport;

                        // Only top-level lines take values from the sheet. Single throws if a
                        // line's id is missing from the import or appears in it more than once.
                        foreach (var it in itsToSave.Where(t => t.ordenpadre == null))
                        {
                            var itExc =
                                planillaDespachoExcel.Single(t => t.id == it.id);

                            var itDatEx = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(it.datosextra);

                            if (itDatEx == null)
                            {
                                itDatEx = new ItartPedidoVentaCyrivikDatosExtra();
                            }

                            // The two dates are overwritten only when the sheet provides them. The
                            // fields below are replaced even when the sheet cell is empty.
                            if (itExc.fechadespacho != null)
                            {
                                itDatEx.FechaDespacho = itExc.fechadespacho;
                            }
                            if (itExc.fechaentrega != null)
                            {
                                itDatEx.FechaEntrega = itExc.fechaentrega;
                            }

                            itDatEx.NumeroGuia = itExc.numguia;
                            itDatEx.FechaFactura = itExc.fechafactura;
                            itDatEx.NumExternoRemisionFactura = itExc.numeroexternoremisionfactura;
                            itDatEx.NumExternoRemision = itExc.numeroexternoremision;
                            itDatEx.NomTransportador = itExc.nombretransportador;
                            itDatEx.DocumentoPersonaRecibe = itExc.documentopersonarecibe;
                            itDatEx.NombrePersonaRecibe = itExc.nombrepersonarecibe;

                            var validaciones =
                                this.ObtenerValidacionesItartPedidoVentaCyrivikDatosExtra(DeliveryMethodSaleOrder == DeliveryMethodSaleOrder.PedidoDespachoDirecto,
                                it, itDatEx);

                            // A line's extra data is written only when its own checks pass.
                            // Otherwise each message is added to the import's error list.
                            if (validaciones.Any() == false)
                            {
                                it.datosextra = AddObjectToCollection(itDatEx, it.datosextra);
                            }
                            else
                            {
                                foreach (var val in validaciones)
                                {
                                    var exceFilVal = new ExcelFileIntegrationErrorValidation(val, null);
                                    excelFileIntegrationItPedidoVentaPlanillaDespacho.ErrorValidations.Add(exceFilVal);
                                }
                            }
                        }

                        // One error on any line blocks the save for the whole import. Lines that
                        // passed keep their in-memory changes in the returned list.
                        if (excelFileIntegrationItPedidoVentaPlanillaDespacho.ErrorValidations.Count == 0)
                        {
                            var itsFilter = itsToSave.Select(it => new { it.documentID, it.orden }).ToList();

                            var documentoIdsPedidos = itsFilter.Select(it => it.documentID).Distinct().ToList();
                            var ordenPedidos = itsFilter.Select(it => it.orden).ToList();

                            foreach (var itcomponente in itsToSave.Where(it => documentoIdsPedidos.Contains(it.documentID) && it.ordenpadre != null && ordenPedidos.Contains(it.ordenpadre.Value)).ToList())
                            {
                                var itDatEx = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(itcomponente.datosextra);

                                if (itDatEx == null)
                                {
                                    itDatEx = new ItartPedidoVentaCyrivikDatosExtra();
                                }

                                // If the parent is not among the loaded lines, the result is null
                                // and the component is left unchanged.
                                var itPadre = itsToSave.Where(it => it.documentID == itcomponente.documentID && it.orden == itcomponente.ordenpadre).SingleOrDefault();

                                if (itPadre != null)
                                {
                                    var itPadreDatEx = DatosExtraHelper.FindObject<ItartPedidoVentaCyrivikDatosExtra>(itPadre.datosextra);
                                    if (itPadreDatEx != null)
                                    {
                                        this.ActualizarDatosExtraItemPedido(itDatEx, itPadreDatEx);

                                        itcomponente.datosextra = AddObjectToCollection(itDatEx, itcomponente.datosextra);
                                    }
                                    else
                                    {
                                        // A parent without extra data aborts the whole import
                                        // before anything is saved.
                                        throw new ApplicationException($"No hay datos extra para el item padre articuloID: {itPadre.articuloID}, orden: {itPadre.orden}");
                                    }
                                }
                            }

                            await UoW.DC.SaveChangesAsync();
                        }
                    }
                }
                
            }

            return itsToSave;
            
        }

        /// <summary>
        /// Returns the messages for every rule the line's dispatch data breaks, and an empty list
        /// means the data is valid. Direct dispatch needs a dispatch date. Other orders need a
        /// carrier name. The dispatch date may not be before the order date, the delivery date may
        /// not be before the dispatch date or after today, the invoice number may not contain
        /// "devol", and the carrier name may be at most 30 characters.
        /// </summary>
        public List<string> ObtenerValidacionesItartPedidoVentaCyrivikDatosExtra(bool despachoDirecto,itart itPed, ItartPedidoVentaCyrivikDatosExtra itDatExtra)
        {
            List<string> validaciones = new List<string>();

            bool cond1 = (!despachoDirecto);

            // The order's type, number and date are read through the line's documento navigation,
            // so that document must be reachable from the entity.
            string tipodoc = itPed.documento.tipo;
            string numero = itPed.documento.numero;
            DateTime fechaPedido = itPed.documento.fecha;

            if (cond1 && String.IsNullOrEmpty(itDatExtra.NomTransportador))
            {
                validaciones.Add($"El pedido {tipodoc}-{numero}, item: {itPed.orden}, articuloID: {itPed.articuloID} no tiene asignado el campo transportador");
            }
            if (despachoDirecto)
            {
                if (itDatExtra.FechaDespacho == null)
                {
                    validaciones.Add($"El pedido {tipodoc}-{numero} no tiene una fecha de despacho asignada en el item: {itPed.orden}, articulo: {itPed.articuloID}");
                }
            }
            if (itDatExtra.FechaDespacho != null)
            {
                if (itDatExtra.FechaDespacho < fechaPedido)
                {
                    validaciones.Add($"El pedido {tipodoc}-{numero} tiene una fecha de despacho inferior a la fecha del pedido en el item: {itPed.orden}, articulo: {itPed.articuloID}. La fecha del pedido es: {fechaPedido}");
                }
            }
            if (itDatExtra.FechaEntrega != null)
            {
                if (itDatExtra.FechaDespacho != null)
                {
                    if (itDatExtra.FechaEntrega < itDatExtra.FechaDespacho)
                    {
                        validaciones.Add($"El pedido {tipodoc}-{numero} tiene una fecha de entrega inferior a la fecha del despacho en el item: {itPed.orden}, articulo: {itPed.articuloID}. La fecha del despacho es: {itDatExtra.FechaDespacho} ");
                    }
                }
            }

            if (itDatExtra.FechaEntrega != null)
            {
                // The comparison is with today at midnight. A delivery date of today at 00:00
                // passes, but today at 10:00 counts as later than today and is reported.
                if (itDatExtra.FechaEntrega > DateTime.Now.Date)
                {
                    validaciones.Add($"El pedido {tipodoc}-{numero} tiene una fecha de entrega superior a la fecha actual en el item: {itPed.orden}, articulo: {itPed.articuloID}. La fecha de entrega es: {itDatExtra.FechaEntrega} ");
                }
            }


            // The check ignores case because the number is lowered before the search.
            if (itDatExtra.NumExternoRemisionFactura != null && itDatExtra.NumExternoRemisionFactura.ToLower().Contains("devol"))
            {
                validaciones.Add($"El pedido {tipodoc}-{numero} tiene un numero de factura incorrecto en el item: {itPed.orden}, articulo: {itPed.articuloID}. El numero de factura incorrecto es: {itDatExtra.NumExternoRemisionFactura}");
            }

            if (itDatExtra.NomTransportador != null && itDatExtra.NomTransportador.Length > 30)
            {
                validaciones.Add($"El pedido {tipodoc}-{numero} tiene el nombre del transportador demasiado largo, debe ser maximo de 30 caracteres");
            }


            return validaciones;
        }

        /// <summary>
        /// Copies the eight dispatch fields from origin to destination, including null values, so
        /// the destination ends up matching the origin on those fields.
        /// </summary>
        public void ActualizarDatosExtraItemPedido(ItartPedidoVentaCyrivikDatosExtra ItartPedidoCyrivikDatosExDestino, ItartPedidoVentaCyrivikDatosExtra ItartPedidoCyrivikDatosExOrigen)
        {
            ItartPedidoCyrivikDatosExDestino.NumeroGuia = ItartPedidoCyrivikDatosExOrigen.NumeroGuia;
            ItartPedidoCyrivikDatosExDestino.FechaDespacho = ItartPedidoCyrivikDatosExOrigen.FechaDespacho;
            ItartPedidoCyrivikDatosExDestino.FechaEntrega = ItartPedidoCyrivikDatosExOrigen.FechaEntrega;
            ItartPedidoCyrivikDatosExDestino.NumExternoRemisionFactura = ItartPedidoCyrivikDatosExOrigen.NumExternoRemisionFactura;
            ItartPedidoCyrivikDatosExDestino.NumExternoRemision = ItartPedidoCyrivikDatosExOrigen.NumExternoRemision;
            ItartPedidoCyrivikDatosExDestino.NomTransportador = ItartPedidoCyrivikDatosExOrigen.NomTransportador;
            ItartPedidoCyrivikDatosExDestino.DocumentoPersonaRecibe = ItartPedidoCyrivikDatosExOrigen.DocumentoPersonaRecibe;
            ItartPedidoCyrivikDatosExDestino.NombrePersonaRecibe = ItartPedidoCyrivikDatosExOrigen.NombrePersonaRecibe;
        }

        /// <summary>
        /// Este metodo realiza una validacion rapida al inciar un modificar o en general para saber si el item se puede editar o no
        /// es necesario ya que en versiones del sistema anteriores permitia editar esta información y causamos algunos errores al imoprtar 
        /// datos de itordcompra en itart
        /// </summary>
        public void ValidateItemEditing(itart it)
        {
            // A line still in the Modificar state has to be completed before any action on it.
            if (it.estado == (short)EstadoDocumento.Modificar)
            {
                throw new ValidationException($"Este item de pedido se encuentra en estado: {ConstantsHelper.GetDescription((EstadoDocumento)it.estado)}. Debe completarlo para poder realizar una acción sobre él");
            }

            // The relation row ties the sales line to purchase, receipt and remission lines, and
            // it may be absent.
            var rel =
                this.UoW.ItPedRelaDocCediRepo.GetItPedRelaDocCedi(it.id);

            if (rel != null)
            {
                // Once a purchase line has been received against this line, editing is refused.
                if (rel.itcompraID != null)
                {
                    throw new ValidationException($"Este item de pedido ya fue recepcionado con el [item de compra Id]: {rel.itcompraID} y no se puede realizar cambios. Si es necesario debe reiniciar el estado de compra para la linea del pedido actual");
                }
            }
        }
    }
}
