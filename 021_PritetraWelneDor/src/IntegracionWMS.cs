using Fennetix.Common.Core.Extensions;
using Fennetix.Common.Serialization;
using ERP;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Documents.Clone;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Integration.InlogWms;
using ERP.Integration;
using ERP.Sales;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Settings, the stock-control flag and the logs list are created once per instance and kept
    /// for every run made with it.
    /// </summary>
    public class IntegracionWMS
    {
        /// <summary>
        /// Read once from the inventory settings in the constructor; later changes to that setting
        /// are not seen by this instance.
        /// </summary>
        private bool ControlExistenciasActivadoScal;
        /// <summary>
        /// Shared context for the bulk SELECTs against the staging tables, the document-class
        /// lookups and the direct dispatch-header UPDATEs; documents are never changed through it,
        /// only through units of work from UoWCreator.
        /// </summary>
        public UnitOfWorkEF NoTrackingUoW { get; set; }
        /// <summary>
        /// Shortcut to the context inside NoTrackingUoW; reading it while NoTrackingUoW is null
        /// throws a NullReferenceException.
        /// </summary>
        public ERPContext NoTrackingOC
        {
            get { return NoTrackingUoW.DC; }
        }
        /// <summary>
        /// Invoked once per confirmation or dispatch header so each document is loaded, changed and
        /// saved in a fresh context that the caller disposes with using; it is also passed on to
        /// LogTran, the document factories, the Despachos helper and ProcessTaskManager.
        /// </summary>
        private Func<UnitOfWorkEF> UoWCreator;
        /// <summary>
        /// Set to true at the start of each Integrar* method and back to false in its finally
        /// block; nothing in this class reads it, so it only tells outside code that a run is in
        /// progress.
        /// </summary>
        public bool ProcesoOcupado { get; set; }

        /// <summary>
        /// Both settings objects are loaded with omitirValorPredeterminado false; ParametrosCEDI
        /// supplies the default document type for sales returns in ProcesarDevolucionConFactura.
        /// </summary>
        private InventoryCompanySettings ParametrosInventario { get; set; }
        private LogisticsDistributionCenterSettings ParametrosCEDI { get; set; }

        /// <summary>
        /// Both settings objects and the stock-control flag are read from noTrackingUoW here, so it
        /// must already be usable; logs starts empty and is shared by every later run.
        /// </summary>
        public IntegracionWMS(UnitOfWorkEF noTrackingUoW, Func<UnitOfWorkEF> uoWCreator)
        {
            NoTrackingUoW = noTrackingUoW;
            UoWCreator = uoWCreator;

            ParametrosInventario = new InventoryCompanySettings(noTrackingUoW, null, omitirValorPredeterminado: false);
            ParametrosCEDI = new LogisticsDistributionCenterSettings(noTrackingUoW, null, omitirValorPredeterminado: false);
         
            ControlExistenciasActivadoScal = ParametrosInventario.ControlExistenciasActivado.Value;
           
            logs = new List<wms_log_result>();
        }

        #region Eventos

        /// <summary>
        /// Raised after the message has already been recorded by CrearLog, with the message text as
        /// the argument.
        /// </summary>
        public event EventHandler<string> InfoLog;
        /// <summary>
        /// Each progress message goes first to CrearLog with type "normal", which stores it through
        /// LogTran and in logs, and only then to InfoLog subscribers, so a subscriber that throws
        /// cannot stop the message being recorded.
        /// </summary>
        private void OnInfoLog(string mensaje)
        {
            string msjlog = mensaje;
            CrearLog(null, msjlog, "normal");
            if (InfoLog != null)
            {
                InfoLog.Invoke(this, msjlog);
            }
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Identifica orden de compra que estan confirmados en WMS y las que se han copiado a las tablas de integración.
        /// Proceso: Por cada orden de compra Pritelor encontrada, obtenemos el documento cloando para no afectar el documento original. Luego se compra 
        /// el comprobante con la clase docEntity de PRITELOR con su respectiva logica. si todo sale bien, actuializamos la tabla de integración con 'OK' 
        /// y el documento pritelor automaticamente tambien se actualiza el estado a 1 en el trigger wms_confirmacion_orden_cabecera que esta sobre la tabla documento
        /// </summary>
        public async Task<bool> IntegrarWmsOrdenesCompra()
        {
            // Proceso ocupado es una variable que estamos utilizando como 'Lock', ya que este proceso puede ejecutarse tanto de forma diaria como manual 
            ProcesoOcupado = true;

                // Any exception anywhere in the batch is wrapped in one ApplicationException and
                // stops the remaining orders; confirmations handled before it used their own units
                // of work.
                try
                {
                    OnInfoLog("Consultando ordenes de compra confirmadas en Inlog");

                    List<wms_orden_cabecera_result> ordenesDeCompra = null;
                    List<wms_orden_detalle_result> detalles = null;
                    // The header query returns the same column set as the sales-order query in
                    // IntegrarWmsPedidosConfirmados because both map to wms_orden_cabecera_result,
                    // so the dispatch-only columns (codcot, pesped, cajaco, cajare, bolsas,
                    // canast) are padded with zeros or null here. One row comes back per 'PE'
                    // header row, so an order confirmed several times yields several rows with the
                    // same id and different numfic.
                    string sql = @"SELECT CAST(pedido as int) as id,
                                        estado, 
                                        Albara as numext, 
                                        numfic, 
                                        CAST(0 as numeric) codcot,
                                        CAST(0 as numeric) pesped,
                                        CAST(0 as numeric) cajaco,
                                        CAST(0 as numeric) cajare,
                                        CAST(0 as int) bolsas,
                                        CAST(null as nvarchar) canast
                                    FROM wms_confirmacion_orden_cabecera WHERE estado='PE' ";

                    ordenesDeCompra = NoTrackingOC.Set<wms_orden_cabecera_result>().FromSqlRaw(sql).ToList();

                    // Quantities are summed per order, article and numfic, so repeated lines of
                    // one article in a confirmation arrive as a single row; for example lines of 4
                    // and 6 units become cantidadunds 10.
                    sql = @"SELECT  CAST(d.pedido as int) as documentoID,
                                it.articu as articuloID, 
                                sum(it.canteo) as cantidadunds, 
                                it.numfic 
                        FROM wms_confirmacion_orden_detalle it INNER JOIN wms_confirmacion_orden_cabecera d ON it.pedido = d.pedido and it.numfic = d.numfic 
                        WHERE d.estado='PE' group by d.pedido, it.articu, it.numfic ";

                    detalles = NoTrackingOC.Set<wms_orden_detalle_result>().FromSqlRaw(sql).ToList();

                    foreach (wms_orden_cabecera_result docwms in ordenesDeCompra)
                    {
                        // Details are matched on both id and numfic, so each header row only sees
                        // the lines of its own confirmation.
                        docwms.detalles = detalles.Where(t => t.documentoID == docwms.id && t.numfic == docwms.numfic).ToList();
                    }

                    //Agrupamos las ordenes de compra, para crear las compras por cada una
                    var docsID = ordenesDeCompra.Select(t => t.id).ToList();

                    // One query fetches the document class of every referenced id by joining
                    // documento with tipodoc; ids with no ERP document get no entry.
                    var docClases = NoTrackingOC.documento.Join(NoTrackingOC.tipodoc, d => d.tipo, td => td.codigo, (d, td) => new { d, td })
                        .Where(h => docsID.Contains(h.d.id)).Select(h => new { cla = h.td.clasedoc, id = h.d.id }).ToList();

                    foreach (var docwms in ordenesDeCompra)
                    {
                        // SingleOrDefault on the in-memory list gives null when the id has no ERP
                        // document; GetById then returns null and the loop throws. A document of
                        // any other class passes the checks but matches neither branch, so nothing
                        // is saved and its staging rows stay 'PE'.
                        var clase = docClases.Where(d => d.id == docwms.id).SingleOrDefault()?.cla;

                        int idDocuemnto = docwms.id;

                        // A new unit of work per confirmation keeps the tracked entities of one
                        // order out of the next.
                        using (UnitOfWorkEF UoW = UoWCreator.Invoke())
                        {
                            if (clase == ClasesComprobante.OrdenDeCompra.Codigo)
                            {
                                // Desactivamos el LazyLoading, para sólo traer los detalles y pagos del documento que se va a clonar
                                // La OC pritelor siempre mantiene referencia a la cotizacion que la genero y al documento del proceso que se copió a la orden de compra
                                // Esos datos no deben traerse porque serán traidos como relaciones en la nueva compra y si se desactiva el lazyloading
                                // no deben asignarse
                                UoW.DC.ChangeTracker.LazyLoadingEnabled = false;
                            }

                            // Lazy loading was only switched off for purchase orders; for
                            // inventory notes related entities still load on demand.
                            documento docPRITELOR = UoW.DocumentoRepo.GetById(idDocuemnto);

                            if (docPRITELOR == null)
                            {
                                throw new ApplicationException($"No se encontró el Id. documento {idDocuemnto} en PRITELOR");
                            }

                            // Only documents in EstadoProcesoSistema.Procesado are accepted; any
                            // other state aborts the whole batch with the state's name in the
                            // message.
                            if (docPRITELOR.estadoproceso != (int)EstadoProcesoSistema.Procesado)
                            {
                                throw new ApplicationException($"El documento {docPRITELOR.tipo}-{docPRITELOR.numero} no se encuentra procesado en PRITELOR. El estado actual es '{Enum.GetName(typeof(EstadoProcesoSistema), docPRITELOR.estadoproceso)}'");
                            }
                            // Cargamos los itarts y los itfpagos en caso de que no hayan sido cargados
                            await UoW.DC.Entry(docPRITELOR).Collection(t => t.itarts).LoadAsync();
                            await UoW.DC.Entry(docPRITELOR).Collection(t => t.itfpagos).LoadAsync();

                            //Clases comprobante
                            if (clase == ClasesComprobante.OrdenDeCompra.Codigo)
                            {
                                // Purchase orders produce a new purchase document; inventory notes
                                // are changed in place.
                                await ProcesarOrdenCompra(UoW, docPRITELOR, docwms);
                            }
                            else if (clase == ClasesComprobante.NotaDeInventarios.Codigo)
                            {
                                await ProcesarNotaInventariosBonificados(UoW, docPRITELOR, docwms);
                            }
                        }
                    }
                    OnInfoLog("Finalizada integración de ordenes de compra confirmadas de Inlog");
                }
                catch (Exception ex)
                {
                    // The original exception is kept as InnerException, so CrearLog can flatten
                    // the whole chain into one message.
                    throw new ApplicationException("Error procesando ordenes de compra confirmadas de Inlog", ex);
                }
                finally
                {
                    // Cleared in finally so a failed run does not leave the flag set.
                    ProcesoOcupado = false;
                }
           
            return true;

        }

        /// <summary>
        /// Changes an existing inventory note in place so each line matches the units the warehouse
        /// confirmed, then saves it and marks all of the order's staging rows 'OK'. Lines whose
        /// article the warehouse did not report keep their quantity.
        /// </summary>
        public async Task<documento> ProcesarNotaInventariosBonificados(UnitOfWorkEF UoW, documento doc, wms_orden_cabecera_result docwms)
        {
            OnInfoLog("Creando nota de inventarios entrada bonificaciones de acuerdo a Inlog");

            bool procesoactualizado = false;

            // The wrapper is built over the same tracked doc, so SetCantidadPres below works on
            // doc's own lines.
            var DocBNotaInv = ERPLocator.Current.FabricaDocNotaInven(doc, UoW);

            foreach (var itwms in docwms.detalles)
            {
                // Identificar en el documento que cantidad mandamos desde wms
                var it = doc.itarts.SingleOrDefault(t => t.articuloID == itwms.articuloID.Trim());
                // The document side is compared untrimmed against the trimmed warehouse code;
                // SingleOrDefault throws if the note holds two lines for one article, and a
                // warehouse article absent from the note is ignored.
                if (it != null)
                {
                    // Units become presentations by dividing by factorpres; for example 24 units
                    // with factorpres 12 give cantpres 2.
                    decimal cantpres = itwms.cantidadunds / it.factorpres;

                    // Only lines whose unit quantity differs are touched; a line with a null
                    // cantidad is left alone.
                    if (it.cantidad != null && it.cantidad != itwms.cantidadunds)
                    {
                        // The old presentation quantity is kept in vrvalor3 before SetCantidadPres
                        // overwrites it.
                        it.vrvalor3 = it.cantidadpres; //autocrea control inline cwms integracion del campo itart                   
                        DocBNotaInv.SetCantidadPres(cantpres, it);
                        procesoactualizado = true;
                    }
                }
            }

            // Cost and tax totals are recomputed only when at least one line changed.
            if (procesoactualizado)
            {
                DocBNotaInv.TotalizarCosto();
                DocBNotaInv.TotalizarIva();
            }
            // The note is flagged revisado and not anulado whether or not any quantity changed.
            doc.revisado = true;
            doc.anulado = false;

            try
            {
                ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
                // The doubled braces in the interpolated string produce the literal {0}
                // placeholder, filled with the order id as a string. Both UPDATEs filter only by
                // pedido, so every numfic of this order is marked 'OK' at once.
                ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_orden_cabecera SET estado='OK' WHERE pedido={{0}};
                                                                                UPDATE wms_confirmacion_orden_detalle SET estado='OK' WHERE pedido={{0}};
                                                                                ";

                ejecutarSql.SentenciaSQLParametros = new object[] { docwms.id.ToString() };

                List<proceso> procesos = new List<proceso>();
                proceso pTask = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoDocumentoBase()
                { ValidarExistenciaInventario = false }, UoW.DC.CurrentUser);
                procesos.Add(pTask);

                var scopeSave = new DocSaveManager(UoW, doc);
                // The staging UPDATE is not executed here; it is passed to SaveDocumentAsync along
                // with the document and no process list.
                await DocBNotaInv.SaveDocumentAsync(scopeSave, null, ejecutarSql);
                OnInfoLog($"Finalizada nota de inventarios {DocBNotaInv.Documento.tipo}-{DocBNotaInv.Documento.numero} por entrada bonificaciones de acuerdo a Inlog");

            }
            catch (Exception ex)
            {
                // The caller wraps this exception again, so this message ends up as the
                // InnerException of the batch message.
                throw new ApplicationException($"Error creando nota de inventarios entrada bonificaciones basado en WMS", ex);
            }

            return doc;
        }

        /// <summary>
        /// Builds a new purchase from a clone of the purchase order, keeping only the lines the
        /// warehouse reported, setting their quantities to what was received and adding the
        /// received amount to cantcruza on the original order lines.
        /// </summary>
        public async Task<documento> ProcesarOrdenCompra(UnitOfWorkEF UoW, documento OrdenCompra, wms_orden_cabecera_result docwms)
        {
            OnInfoLog("Convirtiendo orden de compra Inlog en Compra PRITELOR");
            // originalID on each cloned line is used further down to find the order line it came
            // from and to fill itartrID.
            ClonedDocumentElement docCloned = DocumentCloneHelper.GetClonedDocument(OrdenCompra, UoW, omitirDocsProceso: true, mantenerOriginalRef: true, anularInfoProceso: true, omitirObs: false, omitirPagos: false, ignorarCantAnulada: true, incluirItartHijoEdicionRapida: false);
            // En este punto se tiene el documento clonado independiente del documento original origen,
            // docClonadoCompra = doc // docClonadoCompra es el documento que ser usa de aquí en adelante para pritelor

            documento CompraClonada = docCloned.DocClonado;

            List<itart> itartsclonados = new List<itart>();
            List<itfpago> itfpagosclonados = new List<itfpago>();

            // Cloned lines are walked in their original order and kept only if the warehouse
            // reported their article, comparing both sides trimmed, so order lines not received
            // are left out of the purchase. Every cloned line gets orden 0, kept or not.
            foreach (itart it in docCloned.ItartsClonados.OrderBy(t => t.orden).ToList())
            {
                if (docwms.detalles.Any(t => t.articuloID.Trim() == it.articuloID.Trim()))
                {
                    itartsclonados.Add(it);
                }
                it.orden = 0; //Garantiza reasignar orden
            }

            // Every cloned payment is kept, with orden reset the same way.
            foreach (itfpago pago in docCloned.ItfpagosClonados.OrderBy(t => t.orden).ToList())
            {
                itfpagosclonados.Add(pago);
                pago.orden = 0; //Garantiza reasignar orden                    
            }

            // The clone is added to the context before the type is set and before DocCompra wraps
            // it.
            UoW.DC.documento.Add(CompraClonada);

            // The purchase is always created with document type "FC01", whatever the order's own
            // type.
            string tipo = "FC01";
            var tipodoc = UoW.TipoDocRepo.GetById(tipo);
            CompraClonada.tipodoc = tipodoc;

            UoW.DC.ChangeTracker.LazyLoadingEnabled = true; //Activar el lazy loading, ya que la asignación del centrocosto la hace dasa cargando el item

            DocCompra docCompraB = DocCompraFactory.Create(CompraClonada, UoW, UoWCreator);

            // Se indica que no ponga la info de stock, ya que la asigna despues en CalculoVertical
            docCompraB.OmitirPonerInfoStockEnItem = true;

            // El clon siempre respeta el orden original. Eso puede generar posiciones repetidas, para evitar esto se debe indicar que
            // se reajuste el orden a los items clonados
            docCompraB.ReasignarOrdenIts = false;

            // Poner la fecha actual sistema
            docCompraB.Documento.fecha = UoW.DC.GetDateTime();

            // The purchase is moved to EstadoDocumento.Aprobado, stamped with
            // GetDateTimeWithElapsedTime(-1) rather than the current time.
            WorkFlowHelper.ChangeStatusDocument(UoW.DC, docCompraB.Documento, EstadoDocumento.Aprobado, UoW.DC.CurrentUser, null, UoW.DC.GetDateTimeWithElapsedTime(-1));
            // numexterno takes numext, which the header query read from the Albara column.
            docCompraB.Documento.numexterno = docwms.numext;

            OnInfoLog("Creando compra para la orden de compra " + OrdenCompra.tipo + "-" + OrdenCompra.numero);

            //Realizamos la relacion entre la OC y la Compra, el doc original es el padre y doc clonado  es el hijo, siempre es uno a uno
            CompraClonada.docrela1ID = OrdenCompra.id;

            // Se cargan los itfpagos clonados al documento
            foreach (itfpago pago in itfpagosclonados)
            {
                docCompraB.AddItfpago(pago);
            }

            foreach (itart itClonadoOrdenCompra in itartsclonados)
            {
                // The cloned line is attached to the purchase first, so the quantity changes below
                // act on a line the purchase already owns.
                docCompraB.AdicionarItart(itClonadoOrdenCompra, false);

                // cantidadsugerida is what was still open on the order line: cantidadpres minus
                // what earlier purchases already took in cantcruza, with null counted as 0. For
                // example cantidadpres 10 and cantcruza 4 give 6.
                var cantCruza = itClonadoOrdenCompra.cantcruza ?? 0;

                itClonadoOrdenCompra.cantidadsugerida = itClonadoOrdenCompra.cantidadpres - cantCruza;

                // The grouped detail query returns at most one row per article for this
                // confirmation, which SingleOrDefault relies on; here only the warehouse code is
                // trimmed.
                var wmsItart = docwms.detalles.SingleOrDefault(t => t.articuloID.Trim() == itClonadoOrdenCompra.articuloID);

                // Received units replace the cloned quantity only when they differ, converted by
                // factorpres; for example 30 units with factorpres 6 give 5 presentations.
                if (itClonadoOrdenCompra.cantidad != null && wmsItart.cantidadunds != itClonadoOrdenCompra.cantidad)
                {
                    decimal cantPres = wmsItart.cantidadunds / itClonadoOrdenCompra.factorpres;
                    docCompraB.SetCantidadPres(cantPres, itClonadoOrdenCompra);
                }

                // cantcruza on the new purchase line records the final presentation quantity it
                // took from the order.
                itClonadoOrdenCompra.cantcruza = itClonadoOrdenCompra.cantidadpres; //cantpresProcesada

                // The order line is found by originalID and its cantcruza grows by what this
                // purchase received; for example 4 already crossed plus 5 now gives 9. Single
                // throws if the line is not in the loaded itarts.
                var originalItem = OrdenCompra.itarts.Single(t => t.id == itClonadoOrdenCompra.originalID);
                originalItem.cantcruza = (originalItem.cantcruza ?? 0) + itClonadoOrdenCompra.cantidadpres;

                // itartrID links the purchase line back to its order line.
                itClonadoOrdenCompra.itartrID = itClonadoOrdenCompra.originalID;
            }

            // Totals are recomputed once, after every line's quantity has been set.
            docCompraB.CalculoVertical();

            try
            {
                ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
                // Unlike the inventory-note path, these UPDATEs filter by both pedido and numfic,
                // so only this confirmation is marked 'OK' and other confirmations of the same
                // order stay 'PE'.
                ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_orden_cabecera set estado='OK' WHERE pedido={{0}} and numfic={{1}};
                                                                        UPDATE wms_confirmacion_orden_detalle set estado='OK' WHERE pedido={{0}} and numfic={{1}}; ";
                ejecutarSql.SentenciaSQLParametros = new object[] { docwms.id.ToString(), docwms.numfic };

                /// saveManeger valida únicamente que no halla sido registrado anteriormente
                List<proceso> procesos = new List<proceso>();
                // This process is created with ImputarSoloInventario set and is passed to the
                // save.
                proceso doctaskg = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoDocumentoBase()
                { ImputarSoloInventario = true }, UoW.DC.CurrentUser);
                procesos.Add(doctaskg);

                var scopeSave = new DocSaveManager(UoW, docCompraB.Documento);
                await docCompraB.SaveDocumentAsync(scopeSave, procesos, ejecutarSql);
                OnInfoLog($"Finalizada compra {docCompraB.Documento.tipo}-{docCompraB.Documento.numero} para la orden de compra {OrdenCompra.tipo}-{OrdenCompra.numero}");

            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error creando compra basado en WMS", ex);
            }
            return CompraClonada;
        }


        /// <summary>
        /// Identifica devoluciones en compras que estan confirmados en WMS y las que se han copiado a las tablas de integración.
        /// Proceso: Por cada devolucion en compra Pritelor encontrada, obtenemos el documento cloando para no afectar el documento original. Luego se compra 
        /// el comprobante con la clase docEntity de PRITELOR con su respectiva logica. si todo sale bien, actuializamos la tabla de integración con 'OK' 
        /// y el documento pritelor automaticamente tambien se actualiza el estado a 1 en el trigger wms_confirmacion_devolucion_proveedor_cabecera que esta sobre la tabla documento
        /// </summary>
        public async Task<bool> IntegrarWmsDevolCompras()
        {
            // Proceso ocupado es una variable que estamos utilizando como 'Lock', ya que este proceso puede ejecutarse tanto de forma diaria como manual 
            ProcesoOcupado = true;

            // Same batch pattern as for purchase orders: one wrapped exception ends the run and
            // ProcesoOcupado is cleared in finally.
            try
            {
                OnInfoLog("Consultando devoluciones en compra confirmadas en Inlog");
                List<wms_confirmacion_dev_proveedor_cabecera_result> devoluciones = null;
                List<wms_confirmacion_dev_proveedor_detalle_result> detalles = null;

                // fecha is cut to its first eight characters before the cast to date, so only that
                // leading part of the stored value matters; proext becomes the supplier id.
                string sql = @"SELECT CAST(numfic as int) as numfic,
                                        estado, 
                                        proext as terceroID, 
                                        CAST(left(fecha,8) as date) as fecha 
                                    FROM wms_confirmacion_devolucion_proveedor_cabecera 
                                    WHERE estado='PE' ";

                devoluciones = NoTrackingOC.Set<wms_confirmacion_dev_proveedor_cabecera_result>().FromSqlRaw(sql).ToList();

                // Detail lines are not summed here, so one article can appear several times and
                // each row becomes its own line in the return.
                sql = @"SELECT  CAST(d.numfic as int) as numfic,
                            it.articu as articuloID, 
                            it.canrea as cantidadund, 
                            it.aptnap 
                    FROM wms_confirmacion_devolucion_proveedor_detalle it INNER JOIN wms_confirmacion_devolucion_proveedor_cabecera d ON it.numfic = d.numfic 
                    WHERE d.estado='PE' ";

                detalles = NoTrackingOC.Set<wms_confirmacion_dev_proveedor_detalle_result>().FromSqlRaw(sql).ToList();

                foreach (wms_confirmacion_dev_proveedor_cabecera_result docwms in devoluciones)
                {
                    // Lines are matched to headers by numfic only.
                    docwms.detalles = detalles.Where(t => t.numfic == docwms.numfic).ToList();
                }

                foreach (var docwms in devoluciones)
                {
                    using (UnitOfWorkEF UoW = UoWCreator.Invoke())
                    {
                        // Lazy loading is turned off for every return, and each one is built from
                        // scratch with type "DC04".
                        UoW.DC.ChangeTracker.LazyLoadingEnabled = false;
                        await ProcesarDevolucionEnCompras(UoW, docwms, "DC04");
                     
                    }
                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error procesando devoluciones en compra confirmadas de Inlog", ex);
            }
            finally
            {
                ProcesoOcupado = false;
            }
            return true;
        }
        /// <summary>
        /// Creates a new purchase-return document from a warehouse return header: supplier, number
        /// and date come from the header, and each detail row becomes one line.
        /// </summary>
        public async Task<documento> ProcesarDevolucionEnCompras(UnitOfWorkEF UoW, wms_confirmacion_dev_proveedor_cabecera_result cabeceradevolcompraWMS, string tipodocID)
        {
            OnInfoLog("Creando devolucion en compra a partir de Inlog");
            var doc = new documento();
            var tipoDoc = UoW.TipoDocRepo.GetById(tipodocID);

            // The supplier code is trimmed before lookup; a missing supplier aborts the batch with
            // the untrimmed code in the message.
            var proveedor = UoW.TerceroRepo.GetById(cabeceradevolcompraWMS.terceroID.Trim());

            if (proveedor == null)
            {
                throw new ApplicationException($"Error No se encuentra el proveedor {cabeceradevolcompraWMS.terceroID}");
            }

            // The document is added to the repository before its fields are set.
            UoW.DocumentoRepo.Add(doc);

            doc.tipodoc = tipoDoc;
            doc.tercero = proveedor;
            // The number is the type's current consec left-padded with zeros to ten characters,
            // for example consec 57 gives "0000000057"; consec itself is not changed in this
            // method.
            doc.numero = tipoDoc.consec.ToString().PadLeft(10, '0');
            doc.fecha = cabeceradevolcompraWMS.fecha;
            // numexterno records the warehouse numfic.
            doc.numexterno = cabeceradevolcompraWMS.numfic.ToString();
            doc.revisado = false;

            EntityState docentry = UoW.DC.Entry(doc).State;

            DocCompra docCompraB = DocCompraFactory.Create(doc, UoW, UoWCreator);

            docCompraB.OmitirPonerInfoStockEnItem = true;

            OnInfoLog("Creando devolucion en compra " + doc.tipo + "-" + doc.numero);

            List<string> articuloIds = cabeceradevolcompraWMS.detalles.Select(t => t.articuloID.Trim()).ToList();

            var articulos = UoW.ArticuloRepo.GetQuery().Where(t => articuloIds.Contains(t.codigo)).ToList();

            var articulobases = UoW.ArticuloBaseRepo.GetQuery().Where(t => articulos.Select(a => a.articulobaseID).Contains(t.id)).ToList();

            foreach (var it in cabeceradevolcompraWMS.detalles.ToList())
            {
                // Each article is looked up by its trimmed code, and its tax rate must exist or
                // the whole batch stops.
                var articulo = UoW.ArticuloRepo.GetById(it.articuloID.Trim());

                var tarIva = UoW.TarIvaRepo.GetById(articulo.tarivaID);
                if (tarIva == null)
                {
                    throw new ApplicationException($"Error No se encuentra la tarifa de iva del articulo {articulo.codigo}");
                }

                var cantidadund = it.cantidadund;

                // Adicionar
                var itart = docCompraB.AdicionarItart(articulo, cantidadund);

                // The line gets its tax from the article's tarivaID and piva, then a suggested
                // cost, then the article's presentation name.
                docCompraB.SetIva(articulo.tarivaID, tarIva.piva, itart, true);
                docCompraB.setVrCostoSugerido(itart);
                itart.presentacion = articulo.nombrepres;

                // The warehouse comes from aptnap: "AP" in any letter case goes to bodega "000",
                // anything else to "001".
                if (it.aptnap.ToUpper() == "AP")
                {
                    itart.bodegaID = "000";
                }
                else {
                    itart.bodegaID = "001";
                }
            }

            // Calcular items totales y totaliza factura
            docCompraB.CalculoVertical();

            try
            {
                ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
                // Marks both staging tables 'OK' for this numfic, passed as an int parameter.
                ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_devolucion_proveedor_cabecera SET estado='OK' WHERE numfic={{0}};
                                                                         UPDATE wms_confirmacion_devolucion_proveedor_detalle SET estado='OK' WHERE numfic={{0}}; ";

                ejecutarSql.SentenciaSQLParametros = new object[] { cabeceradevolcompraWMS.numfic };


                var scopeSave = new DocSaveManager(UoW, docCompraB.Documento);
                await docCompraB.SaveDocumentAsync(scopeSave, null, ejecutarSql);
                OnInfoLog("Finalizada creacion de devolucion en compra " + doc.tipo + "-" + doc.numero);
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error creando devolucion en compra basado en WMS", ex);
            }
            return doc;
        }

        /// <summary>
        /// Identifica devoluciones en venta que estan confirmados en WMS y las que se han copiado a las tablas de integración.
        /// Proceso: Por cada devolucion en venta Pritelor encontrada, obtenemos el documento cloando para no afectar el documento original. Luego se compra 
        /// el comprobante con la clase docEntity de PRITELOR con su respectiva logica. si todo sale bien, actuializamos la tabla de integración con 'OK' 
        /// y el documento pritelor automaticamente tambien se actualiza el estado a 1 en el trigger wms_confirmacion_devolucion_cliente_cabecera que esta sobre la tabla documento
        /// </summary>
        public async Task<bool> IntegrarWmsDevolVentas()
        {

            // Proceso ocupado es una variable que estamos utilizando como 'Lock', ya que este proceso puede ejecutarse tanto de forma diaria como manual 
            ProcesoOcupado = true;

            // Same batch pattern: one wrapped exception ends the run and ProcesoOcupado is cleared
            // in finally.
            try
            {
                OnInfoLog("Consultando devoluciones en venta confirmadas en Inlog");

                List<wms_confirmacion_dev_cliente_cabecera_result> devoluciones = null;
                List<wms_confirmacion_dev_cliente_detalle_result> detalles = null;
                var estado = "PE";

                // estado is the constant "PE" placed straight into the SQL text; codigo is the
                // return's own key and pedido the ERP document id it refers to.
                string sql = $@"SELECT CAST(codigo as int) as codigo,
                                                CAST(pedido as int) as id,  
                                                estado, 
                                                almace as bodegaID
                                            FROM wms_confirmacion_devolucion_cliente_cabecera 
                                            WHERE estado='{estado}' ";

                devoluciones = NoTrackingOC.Set<wms_confirmacion_dev_cliente_cabecera_result>().FromSqlRaw(sql).ToList();

                // Each line keeps its good quantity (CANREA) and its damaged quantity (cantna) in
                // separate columns and is linked to its header by codigo.
                sql = $@"SELECT cast(d.codigo as int) as codigo,
                    CAST(d.pedido as int) as documentoID, 
                    cast(it.CODLIN as int) as orden, 
                    it.articu as articuloID, 
                    it.causad as causalID,
                    it.CANREA as cantidad, 
                    it.cantna as cantmalestado, 
                    it.estado
        from wms_confirmacion_devolucion_cliente_detalle it inner join wms_confirmacion_devolucion_cliente_cabecera d ON it.codigo = d.codigo
        WHERE d.estado='{estado}'
        ";

                detalles = NoTrackingOC.Set<wms_confirmacion_dev_cliente_detalle_result>().FromSqlRaw(sql).ToList();

                foreach (wms_confirmacion_dev_cliente_cabecera_result docwms in devoluciones)
                {
                    // Matching is by codigo, so one ERP document can have several independent
                    // returns.
                    docwms.detalles = detalles.Where(t => t.codigo == docwms.codigo).ToList();
                }

                //cotejamos con los documentos y sus clases
                var docsID = devoluciones.Select(t => t.id).ToList();

                // Same class lookup as for purchase orders; the class decides whether the return
                // is built from the order's invoice or applied to an existing sales return.
                var docClases = NoTrackingOC.documento.Join(NoTrackingOC.tipodoc, d => d.tipo, td => td.codigo, (d, td) => new { d, td })
                    .Where(h => docsID.Contains(h.d.id)).Select(h => new { cla = h.td.clasedoc, id = h.d.id }).ToList();

                foreach (var docwms in devoluciones)
                {
                    var clase = docClases.Where(d => d.id == docwms.id).SingleOrDefault()?.cla;

                    int idDocuemnto = docwms.id;
                    using (UnitOfWorkEF UoW = UoWCreator.Invoke())
                    {
                        // For an order, the document changed is not the order but the sales
                        // invoice whose docrela1ID is the order id; that invoice's id replaces the
                        // order id before loading.
                        if (clase == ClasesComprobante.Pedido.Codigo)
                        {
                            //Consultar el documento generado por el cruze, ya que realmente voy a actualizar un documento diferente 

                            var docGenerado = UoW.DocumentoRepo.BuscarPorDocRela1ID(docwms.id, ClasesComprobante.FacturaDeVenta.Codigo);
                            if (docGenerado == null)
                            {
                                throw new ApplicationException($"No se encontró el Id.de pedido {docwms.id} en Inlog");
                            }
                            idDocuemnto = docGenerado.id;

                            // Desactivamos el LazyLoading, para sólo traer los detalles y pagos del documento que se va a clonar
                            UoW.DC.ChangeTracker.LazyLoadingEnabled = false;
                        }
                        
                        // For a DevolucionesEnVenta document the id from the warehouse is used as
                        // is.
                        documento docPRITELOR = UoW.DocumentoRepo.GetById(idDocuemnto);

                        if (docPRITELOR == null)
                        {
                            throw new ApplicationException($"No se encontró el Id. documento {idDocuemnto} en PRITELOR");
                        }

                        if (docPRITELOR.estadoproceso != (int)EstadoProcesoSistema.Procesado)
                        {
                            throw new ApplicationException($"El documento {docPRITELOR.tipo}-{docPRITELOR.numero} no se encuentra procesado en PRITELOR. El estado actual es '{Enum.GetName(typeof(EstadoProcesoSistema), docPRITELOR.estadoproceso)}'");
                        }

                        // Cargamos los itarts y los itfpagos en caso de que no hayan sido cargados
                        UoW.DC.Entry(docPRITELOR).Collection(t => t.itarts).Load();
                        UoW.DC.Entry(docPRITELOR).Collection(t => t.itfpagos).Load();

                        //Clases comprobante
                        if (clase == ClasesComprobante.Pedido.Codigo)
                        {
                            await ProcesarDevolucionConFactura(UoW, docPRITELOR, docwms);
                        }
                        else if (clase == ClasesComprobante.DevolucionesEnVenta.Codigo)
                        {
                            await ProcesarDevolucionSinFactura(UoW, docPRITELOR, docwms);
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error procesando devoluciones en venta de Inlog", ex);
            }
            finally
            {
                ProcesoOcupado = false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new sales return by cloning the invoice and keeping only as much of each line
        /// as the warehouse says came back, plus copied lines for damaged units.
        /// </summary>
        public async Task<documento> ProcesarDevolucionConFactura(UnitOfWorkEF UoW, documento FacturaVenta, wms_confirmacion_dev_cliente_cabecera_result docwms)
        {

            //Crear la devolucion a partir de la factura que viene de wms
            OnInfoLog($"Convirtiendo [pedido {docwms.id}] en [devolucion en venta PRITELOR]");

            // Same clone options as for purchases; originalID on each cloned line is later copied
            // to itartrID.
            ClonedDocumentElement docCloned = DocumentCloneHelper.GetClonedDocument(FacturaVenta, UoW, omitirDocsProceso: true, mantenerOriginalRef: true, anularInfoProceso: true, omitirObs: false, omitirPagos: false, ignorarCantAnulada: true, incluirItartHijoEdicionRapida: false);

            // En este punto se tiene el documento clonado independiente del documento original origen,
            // docClonadoCompra = doc // docClonadoCompra es el documento que ser usa de aquí en adelante para pritelor

            List<itart> itartsclonados = new List<itart>();
            List<itfpago> itfpagosclonados = new List<itfpago>();

            //Validacion para saber si la devolucion de inlog es total o parcial
            decimal invToDevolCant = docCloned.ItartsClonados.Sum(t => t.cantidad ?? 0);
            // The return is total only when the clone's unit quantities add up exactly to
            // good plus damaged units. Any difference, in either direction, marks it as partial.
            decimal legaliza1Detalles = docwms.detalles.Sum(t => t.cantidad + t.cantmalestado);

            string legaliza1 = null;
            // For example 10 invoiced units against 7 good plus 3 damaged gives the total code,
            // while 7 plus 2 gives the partial code.
            if (invToDevolCant == legaliza1Detalles)
            {
                legaliza1 = TipoLegalizaAlmacen.DevolVentaTotal.Codigo;
            }
            else
            {
                legaliza1 = TipoLegalizaAlmacen.DevolVentaParcial.Codigo;
            }

            // Busca el itart en la devolucion que viene de quien nos envia los datos, siempre vienen ordenados, pero creamos un diccionario 
            // para que quede más flexible
            var itartsPorArticulo = docCloned.ItartsClonados.OrderBy(t => t.orden).GroupBy(it => it.articuloID).Select(Group => new { articuloID = Group.Key, Group }).ToList();

            foreach (var itartPorArticulo in itartsPorArticulo)
            {
                // Traer cantidad segun el artuculo en el diccionario
                decimal cantidadPasaItartInt = 0;
                decimal cantidadPasaItartMalEst = 0;
                // At most one warehouse row per article is allowed here, or SingleOrDefault
                // throws; an article with no row gets 0 good and 0 damaged and none of its lines
                // is kept.
                var devolcuionCliente = docwms.detalles.SingleOrDefault(t => t.articuloID.Trim() == itartPorArticulo.articuloID.Trim());
                if (devolcuionCliente != null)
                {
                    cantidadPasaItartInt = devolcuionCliente.cantidad;
                    cantidadPasaItartMalEst = devolcuionCliente.cantmalestado;
                }
                //Quitamos los items del documento
                foreach (itart item in itartPorArticulo.Group.ToList())
                {
                    // Every line's orden is reset to 0, even when the line is dropped.
                    item.orden = 0; //Garantiza reasignar orden
                    // A line takes part only while good quantity remains and its cantidadpres is
                    // not zero.
                    if (devolcuionCliente != null && item.cantidadpres != 0 && cantidadPasaItartInt != 0)
                    {
                        bool procesarCantidad = false;
                        // A line fully covered by the remaining good quantity is taken whole; the
                        // first line it cannot cover is cut down to the remainder, which ends the
                        // spread. For example lines of 6 and 6 units with 8 good units: the first
                        // stays at 6, leaving 2, and the second is cut to 2 units with
                        // cantidadpres 2 / factorpres.
                        if (cantidadPasaItartInt >= item.cantidad)
                        {
                            cantidadPasaItartInt = cantidadPasaItartInt - (decimal)item.cantidad;
                            procesarCantidad = true;
                        } 
                        else if(cantidadPasaItartInt != 0){
                            item.cantidadpres = cantidadPasaItartInt / item.factorpres;
                            item.cantidad = cantidadPasaItartInt; 
                            cantidadPasaItartInt = 0;
                            procesarCantidad = true;
                        }
                        if (procesarCantidad)
                        {
                            // Lines not added here, and not copied in the damaged pass below, are
                            // left out of the return.
                            itartsclonados.Add(item);
                        }

                    }
                }


                // Second pass for damaged units. These are the same objects changed in the first
                // pass, so any cut is already in their cantidad.
                foreach (itart item in itartPorArticulo.Group)
                {
                    if (devolcuionCliente != null  && cantidadPasaItartMalEst != 0)
                    {
                        bool procesarCantidad = false;

                        // foundItart is item itself when the first pass kept it, otherwise null.
                        var foundItart = itartsclonados.SingleOrDefault(t => t == item);
                        itart nuevoItart = null;
                        // When the line was kept the difference item.cantidad -
                        // foundItart.cantidad is zero, so no copy is made; when it was not kept
                        // the difference is null, rest is null and fails rest >= 0, so the else
                        // branch below runs.
                        var rest = cantidadPasaItartMalEst - (item.cantidad - (foundItart?.cantidad));
                        if (rest >= 0)
                        {
                            if (item.cantidad - (foundItart?.cantidad) > 0)
                            {
                                nuevoItart = CloneHelper.Clone(item);
                                cantidadPasaItartMalEst = cantidadPasaItartMalEst - (nuevoItart.cantidad.Value - foundItart.cantidad.Value);
                                procesarCantidad = true;
                            }
                        }
                        else if (cantidadPasaItartMalEst != 0)
                        {
                            // A copy of an unused line takes all remaining damaged units, and
                            // later lines of the article then see 0 and are skipped. For example
                            // two 6-unit lines with 6 good and 3 damaged: the first is kept at 6
                            // and the second becomes a copy with cantidad 3.
                            nuevoItart = CloneHelper.Clone(item);
                            nuevoItart.cantidadpres = cantidadPasaItartMalEst / item.factorpres;
                            nuevoItart.cantidad = cantidadPasaItartMalEst;
                            cantidadPasaItartMalEst = 0;
                            procesarCantidad = true;
                        }
                        if (procesarCantidad)
                        {
                            // Damaged copies are always placed in bodega "001" with orden 0.
                            nuevoItart.bodegaID = "001";
                            nuevoItart.orden = 0;
                            itartsclonados.Add(nuevoItart);
                        }
                    }
                }
            }

            // Ahora procesamos los pagos en caso de que tengan asociados
            foreach (itfpago pago in docCloned.ItfpagosClonados.OrderBy(t => t.orden).ToList())
            {
                // All payments of the invoice are carried over, only their orden reset.
                itfpagosclonados.Add(pago);
                pago.orden = 0; //Garantiza reasignar orden
            }

            UoW.DC.documento.Add(docCloned.DocClonado);

            // The return's document type comes from the distribution-center settings read in the
            // constructor; an empty value stops the batch.
            string tipo = ParametrosCEDI.TipodocpredetlegalizaDV.Value;
            if (string.IsNullOrEmpty(tipo))
            {
                throw new ApplicationException("No se ha definido un tipo de documento predeterminado para la devolución en venta. Configúrelo en parametros CEDI");
            }

            var tipodoc = UoW.TipoDocRepo.GetById(tipo);
            docCloned.DocClonado.tipodoc = tipodoc;
            // Lazy loading is switched back on after the clone was made and before the sales
            // wrapper is created.
            UoW.DC.ChangeTracker.LazyLoadingEnabled = true;

            // The sales wrapper is disposed at the end of the block, after the save.
            using (ERP.Sales.SalesDocument salesDocument = ERP.Sales.SalesDocumentFactory.Create(docCloned.DocClonado, UoW, UoWCreator, false))
            {
                salesDocument.ReasignarOrdenIts = false;
                salesDocument.Documento.fecha = UoW.DC.GetDateTime();
                // The cause comes from the first warehouse line only, trimmed, and First throws if
                // the return has no lines; the whole return carries that one cause.
                string causalID = docwms.detalles.First().causalID.Trim();
                var causalDev = UoW.DC.devolcausal.SingleOrDefault(t => t.codigo == causalID);
                if (causalDev == null)
                {
                    throw new ApplicationException($"No se encuentra la causal {causalID}");
                }

                salesDocument.Documento.devolcausalID = causalDev.id;
                salesDocument.Documento.estadofludoc = null; //expediciones no se hace   
                salesDocument.Documento.fechafludoc = null;   //expediciones no se hace   
                // The same total or partial code is written onto the invoice by the staging SQL
                // below.
                salesDocument.Documento.legaliza1 = legaliza1;

                salesDocument.Documento.cufe = null;
                salesDocument.Documento.logfecreo = UoW.DC.GetDateTime();

                // Electronic status starts as NoAplica and becomes Error when the type is
                // electronic (null counts as false) but has no resolclaveelectro.
                EstadoFEDocumento? estadoFEDoc = EstadoFEDocumento.NoAplica;
                if (salesDocument.Documento.tipodoc.eselectronica.GetValueOrDefault(false)
                       && string.IsNullOrWhiteSpace(salesDocument.Documento.tipodoc.resolclaveelectro))
                {
                    estadoFEDoc = EstadoFEDocumento.Error;
                }
                salesDocument.Documento.estadofe = (short)estadoFEDoc.Value;

                OnInfoLog($"Creando {TipoLegalizaAlmacen.Coleccion.FirstOrDefault(t => t.Codigo == legaliza1).Nombre} para la factura {FacturaVenta.tipo}-{FacturaVenta.numero} Id {FacturaVenta.id}");

                // El docClonado siempre respeta las relaciones del documento original. POR AHORA ESTA RELACION ES PLANA, SIEMPRE SE PUEDE CAMBIAR          
                docCloned.DocClonado.docrela1ID = FacturaVenta.id;

                // Se cargan los itfpagos clonados al documento
                foreach (itfpago pago in itfpagosclonados)
                {
                    salesDocument.AddItfpago(pago);
                }


                // Los itart clonados no se les ha calculado el iva. DEBEN estar en el mismo orden en el que estaban en el documento anterior
                foreach (itart it in itartsclonados)
                {
                    // Each kept or copied line is added with its quantities already set,
                    // ProcesarCantidadPres is run on it, cantcruza is cleared and itartrID is set
                    // from originalID.
                    salesDocument.AddItart(it, true, false, true, null);
                    salesDocument.ProcesarCantidadPres(it, false);
                    it.cantcruza = null;
                    it.itartrID = it.originalID;
                }
                // Line and document totals are computed once, after all lines are in.
                salesDocument.CalculoVerticalItart();

                try
                {
                    ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
                    // Besides marking the return's rows 'OK' by codigo, the third UPDATE writes
                    // the total or partial code onto the original invoice; {0}, {1} and {2} are
                    // codigo, legaliza1 and the invoice id.
                    ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_devolucion_cliente_cabecera set estado='OK' WHERE codigo={{0}};
                                                                           UPDATE wms_confirmacion_devolucion_cliente_detalle set estado='OK' WHERE codigo={{0}};
                                                                           UPDATE documento set legaliza1={{1}} WHERE id={{2}};
                                                                           ";

                    ejecutarSql.SentenciaSQLParametros = new object[] { docwms.codigo, legaliza1, FacturaVenta.id };

                    /// saveManeger valida únicamente que no halla sido registrado anteriormente
                    List<proceso> procesos = new List<proceso>();
                    proceso pTask = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoDocumentoBase()
                    { ValidarExistenciaInventario = false }, UoW.DC.CurrentUser);
                    procesos.Add(pTask);

                    var scopeSave = new DocSaveManager(UoW, salesDocument.Documento);
                    await salesDocument.SaveDocumentAsync(scopeSave, procesos, ejecutarSql);
                    OnInfoLog($"Finaliza creacion {TipoLegalizaAlmacen.Coleccion.FirstOrDefault(t => t.Codigo == legaliza1).Nombre} {salesDocument.Documento.tipo}-{salesDocument.Documento.numero} para la factura {FacturaVenta.tipo}-{FacturaVenta.numero} Id {FacturaVenta.id}");
                }
                catch (Exception ex)
                {
                    throw new ApplicationException($"Error creando devolucion en venta basado en WMS", ex);
                }
            }
            return docCloned.DocClonado;

        }
        /// <summary>
        /// Applies a return confirmation in place to an existing sales return, replacing line
        /// quantities with what the warehouse counted.
        /// </summary>
        public async Task<documento> ProcesarDevolucionSinFactura(UnitOfWorkEF UoW, documento doc, wms_confirmacion_dev_cliente_cabecera_result docwms)
        {
            OnInfoLog($"Actualizando devolucion en venta {docwms.id} sin documento relacionado de acuerdo a Inlog");

            bool procesoactualizado = false;

            using (ERP.Sales.SalesDocument DocBDevolVen = ERP.Sales.SalesDocumentFactory.Create(doc, UoW, UoWCreator, false))
            {
                foreach (var itwms in docwms.detalles)
                {
                    // Identificar en el documento que cantidad mandamos desde wms
                    var it = doc.itarts.SingleOrDefault(t => t.articuloID.Trim() == itwms.articuloID.Trim());
                    if (it != null)
                    {
                        decimal cant = itwms.cantidad;
                        // Damaged units, when reported, replace the good count instead of being
                        // added to it; for example 5 good and 2 damaged give cant 2.
                        if (itwms.cantmalestado != 0) { cant = itwms.cantmalestado; }
                        decimal cantpres = cant / it.factorpres;

                        // Only lines whose unit count differs are changed, and vrvalor3 keeps the
                        // previous presentation quantity.
                        if (it.cantidad != null && it.cantidad != cant)
                        {
                            it.vrvalor3 = it.cantidadpres; //autocrea control inline cwms integracion del campo itart                   
                            DocBDevolVen.SetCantidadPres(cantpres, it);
                            procesoactualizado = true;
                        }
                    }
                }

                if (procesoactualizado)
                {
                    DocBDevolVen.CalculoVerticalItart();
                }
                doc.revisado = true;
                doc.anulado = false;

                try
                {
                    ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
                    // Marks this return's rows 'OK' by codigo; the document is saved with a
                    // process that has ValidarExistenciaInventario false.
                    ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_devolucion_cliente_cabecera SET estado='OK' WHERE codigo={{0}};
                                                                           UPDATE wms_confirmacion_devolucion_cliente_detalle SET estado='OK' WHERE codigo={{0}}; ";

                    ejecutarSql.SentenciaSQLParametros = new object[] { docwms.codigo };

                    /// saveManeger valida únicamente que no halla sido registrado anteriormente
                    proceso pTask = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoDocumentoBase()
                    { ValidarExistenciaInventario = false }, UoW.DC.CurrentUser);

                    List<proceso> procesos = new List<proceso>();
                    procesos.Add(pTask);

                    var scopeSave = new DocSaveManager(UoW, DocBDevolVen.Documento);
                    await DocBDevolVen.SaveDocumentAsync(scopeSave, procesos, ejecutarSql);
                    OnInfoLog($"Finaliza devolucion en venta sin documento relacionado {doc.tipo}-{doc.numero}");                        
                }
                catch (Exception ex)
                {
                    throw new ApplicationException($"Error actualizando devolucion en venta sin relación de factura basado en Inlog", ex);
                }
            }
            return doc;
        }



        /// <summary>
        /// Identifica notas de inventarios que estan confirmados en WMS- regularizaciones - y las que se han copiado a las tablas de integración. Solo debe procesar conceptos codaju que no afecten inventario
        /// Proceso: Por cada documento Pritelor encontrada, se compra  con la clase docEntity de PRITELOR con su respectiva logica. si todo sale bien, actuializamos la tabla de integración con 'OK' 
        /// y el documento pritelor automaticamente tambien se actualiza el estado a 1 en el trigger que esta sobre la tabla documento
        /// </summary>
        public async Task<bool> IntegrarWmsNotasInvenYOtros()
        {
            // Proceso ocupado es una variable que estamos utilizando como 'Lock', ya que este proceso puede ejecutarse tanto de forma diaria como manual 
            ProcesoOcupado = true;

            try
            {
                OnInfoLog("Consultando regularización confirmada en Inlog");
                var estado = "PE";

                // The CASE turns signoa into a document class code, 'S' giving 'NI' and anything
                // else 'SC'; these literals must equal the codes of
                // ClasesComprobante.NotaDeInventarios and SalidaDeInventarios checked below, or
                // the group is skipped. The date keeps only the first eight characters of fecha.
                string sql = $@"SELECT CAST(numreg AS int) numreg,
                                        CAST(numfic as int) as numfic, 
                                        articu as articuloID, 
                                        signoa, 
                                        CASE signoa WHEN 'S' THEN 'NI' ELSE 'SC' END as clasedoc, 
                                        cantid as cantidad,
                                        almace as bodegaID, 
                                        CAST(left(fecha,8) as date) as fecha, 
                                        codaju as conceptoID, 
                                        estado, 
                                        observac
                                    FROM [dbo].[wms_confirmacion_regularizacion_stock] WHERE estado='{estado}'
                                    ORDER BY signoa DESC ";

                // Rows are grouped into one document per numfic, signoa, warehouse, concept, class
                // and observation, so differing observation texts split one numfic into separate
                // documents; groups are handled in descending signoa order.
                var groupBy = NoTrackingOC.Set<wms_confirm_regula_stock_result>().FromSqlRaw(sql).ToList().GroupBy(t =>
                    new { t.numfic, t.signoa, t.bodegaID, t.conceptoID, t.clasedoc, t.observac })
                    .OrderByDescending(Group => Group.Key.signoa)
                    .Select(Group => new { Group, Group.Key.numfic, Group.Key.clasedoc, Group.Key.conceptoID, Group.Key.bodegaID, Group.Key.observac })
                    .ToList();

                foreach (var byDocs in groupBy)
                {
                    // Each group gets its own unit of work with lazy loading off.
                    using (UnitOfWorkEF UoW = UoWCreator.Invoke())
                    {                     
                        UoW.DC.ChangeTracker.LazyLoadingEnabled = false;

                        try
                        {
                            // Note-class groups become "NJ04" documents and exit-class groups
                            // "SC03".
                            if (byDocs.clasedoc == ClasesComprobante.NotaDeInventarios.Codigo)
                            {
                                await ProcesarNotaInventariosRegulariza(UoW, byDocs.Group.ToList(), "NJ04");

                            }
                            else if (byDocs.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo)
                            {
                                await ProcesarNotaInventariosRegulariza(UoW, byDocs.Group.ToList(), "SC03");
                            }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }

                }

                OnInfoLog("Finalizada regularización confirmada en Inlog");
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error procesando regularización confirmada en Inlog", ex);
            }
            finally
            {
                ProcesoOcupado = false;
            }
            return true;
        }


        /// <summary>
        /// Creates one inventory note or exit from a group of regularization rows: the header comes
        /// from the first row, each accepted row becomes a line, and only accepted rows are marked
        /// 'OK'.
        /// </summary>
        public async Task<documento> ProcesarNotaInventariosRegulariza(UnitOfWorkEF UoW, List<wms_confirm_regula_stock_result> detallesregularizaWMS, string tipodocID)
        {
            OnInfoLog("Creando nota/salida de inventarios a partir de regularización Inlog");

            var sbUpdateRegul = new StringBuilder();
            var parametrosRegul = new List<object>();
            var doc = new documento();

            var tipoDoc = UoW.TipoDocRepo.GetById(tipodocID);

            doc.tipodoc = tipoDoc;
            // Numbered from the type's consec padded to ten characters, as in
            // ProcesarDevolucionEnCompras.
            doc.numero = tipoDoc.consec.ToString().PadLeft(10, '0');
            // numfic, warehouse and observation are grouping keys, so they are the same on every
            // row of the group; fecha is not, so the dates of later rows are ignored.
            doc.fecha = detallesregularizaWMS.First().fecha;
            doc.bodegaID = detallesregularizaWMS.First().bodegaID;
            doc.numexterno = detallesregularizaWMS.First().numfic.ToString();
            // The observation is trimmed, or set to null when empty.
            doc.observac = !string.IsNullOrEmpty(detallesregularizaWMS.First().observac) ? detallesregularizaWMS.First().observac.Trim() : null;

            string conceptoajusteID = detallesregularizaWMS.First().conceptoID;

            UoW.DocumentoRepo.Add(doc);

            var DocBNotaInv = ERPLocator.Current.FabricaDocNotaInven(doc, UoW);

            DocBNotaInv.SetConceptoAjusteInvent(conceptoajusteID);

            // The concept must exist; its cuentaID becomes the exit account on every line.
            var conceptoAjuste = UoW.DC.concepto.SingleOrDefault(t => t.codigo == conceptoajusteID);
            if (conceptoAjuste == null)
            {
                throw new ApplicationException("No se encontró un concepto de ajuste con el codigo: " + conceptoajusteID);
            }

            // One balance cutoff, from FechaUltimoDia on the server date, is used for every row.
            DateTime FechaFiltroSaldos = UoW.DC.GetDateTime().FechaUltimoDia();

            foreach (var itwms in detallesregularizaWMS)
            {
                var articulosmaestor = UoW.ArticuloRepo.GetQuery().Include(t => t.tariva).SingleOrDefault(t => t.codigo == itwms.articuloID.Trim());

                // Negative quantities abort the batch; signoa, not the sign of cantidad, decides
                // between entry and exit.
                if (itwms.cantidad < 0)
                {
                    throw new ApplicationException($"El articulo {articulosmaestor.codigo} tiene cantidad negativa numfic {itwms.numfic}");
                }

                // For exits, a row asking for more than the balance in the group's warehouse is
                // logged and skipped, so it gets no UPDATE and stays 'PE' for a later run; for
                // example a balance of 8 and a request of 10 is skipped.
                if (tipoDoc.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo)
                {
                    var cantInventario = InventoryUtility.GetSaldoCant(UoW.DC, articulosmaestor.codigo, detallesregularizaWMS.First().bodegaID, FechaFiltroSaldos, null);

                    if (itwms.cantidad > cantInventario)
                    {
                        OnInfoLog($"El articulo: {articulosmaestor.codigo}, numreg: {itwms.numreg}, numfic: {itwms.numfic}, bodega: {detallesregularizaWMS.First().bodegaID}, cantidad: {itwms.cantidad}, no tiene suficiente inventario disponible. Inventario disponible: " + cantInventario + ". Quedará en estado pendiente");
                        continue;
                    }
                }

                OnInfoLog($"Procesando articulo {articulosmaestor.codigo} en numfic {detallesregularizaWMS.First().numfic}");

                decimal cant = itwms.cantidad;

                // The line takes the group's warehouse, its bodega entity and the concept account
                // as ctasalidaID.
                var it = DocBNotaInv.AdicionarItemConArt(articulosmaestor, cant);
                it.presentacion = articulosmaestor.nombrepres;
                it.bodegaID = detallesregularizaWMS.First().bodegaID;
                it.bodega = UoW.BodegaRepo.GetById(it.bodegaID);
                it.ctasalidaID = conceptoAjuste.cuentaID;

                // Each accepted row appends one UPDATE using five new placeholders starting at the
                // current parameter count: the first row uses {0} to {4}, the second {5} to {9}.
                // The triple braces in the interpolated string yield one literal brace around the
                // index.
                int indiceParam = parametrosRegul.Count;
                sbUpdateRegul.AppendLine($"UPDATE wms_confirmacion_regularizacion_stock SET estado='OK' WHERE numreg={{{indiceParam}}} AND numfic={{{indiceParam + 1}}} AND signoa={{{indiceParam + 2}}} AND almace={{{indiceParam + 3}}} AND codaju={{{indiceParam + 4}}}");
                parametrosRegul.Add(itwms.numreg);
                parametrosRegul.Add(detallesregularizaWMS.First().numfic);
                // Null signoa, warehouse or concept are sent as empty strings; the warehouse and
                // concept values come from doc, not from the row.
                parametrosRegul.Add(detallesregularizaWMS.First().signoa ?? string.Empty);
                parametrosRegul.Add(doc.bodegaID ?? string.Empty);
                parametrosRegul.Add((object)doc.conceptoID ?? string.Empty);

            }

            DocBNotaInv.TotalizarCosto();
            DocBNotaInv.TotalizarIva();

            // When every row was skipped the method returns null before saving, so nothing is
            // created and all rows stay 'PE'.
            if (!DocBNotaInv.Documento.itarts.Any())
                return null;

            try
            {
                var ejecutarSql = new ConfiguracionComandoSQL() { SentenciaSQL = sbUpdateRegul.ToString(), SentenciaSQLParametros = parametrosRegul.ToArray() };

                List<proceso> procesos = new List<proceso>();
                // Unlike the other paths, this process carries the document's type and number.
                proceso pTask = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoDocumentoBase()
                {
                    TipoDocID = DocBNotaInv.Documento.tipo,
                    NumeroDoc = DocBNotaInv.Documento.numero,
                    ValidarExistenciaInventario = false
                }, UoW.DC.CurrentUser);
                procesos.Add(pTask);

                var scopeSave = new DocSaveManager(UoW, DocBNotaInv.Documento);
                await DocBNotaInv.SaveDocumentAsync(scopeSave, procesos, ejecutarSql);
                OnInfoLog($"Finaliza creacion de nota/salida de inventario {DocBNotaInv.Documento.tipo}-{DocBNotaInv.Documento.numero} a partir de regularización Inlog");
                OnInfoLog("Ejecutando procesos pendientes para registrar el inventario de la transacción " + DocBNotaInv.Documento.tipo + "-" + DocBNotaInv.Documento.numero);

                // After the save, a new ProcessTaskManager built on UoWCreator loads the task
                // schedulers with true; the log line above ties this to registering the
                // transaction's inventory.
                var processTaskManager = new ProcessTaskManager(UoWCreator);
                await processTaskManager.LoadTasksSchedulers(true);

            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error creando nota/salida de inventarios basado en WMS", ex);
            }
            return doc;
        }


        /// <summary>
        /// Identifica pedidos de ventas confirmados en WMS y las que se han copiado a las tablas de integración.
        /// Proceso: Por cada pedido Pritelor encontrado, se actualiza el comprobante con la clase docEntity de PRITELOR con su respectiva logica. si todo sale bien, actuializamos la tabla de integración con 'OK' 
        /// y el documento pritelor automaticamente tambien se actualiza el estado a 1 en el trigger wms_confirmacion_pedido_cabecera que esta sobre la tabla documento
        /// </summary>
        public async Task<bool> IntegrarWmsPedidosConfirmados()
        {
         
            // Proceso ocupado es una variable que estamos utilizando como 'Lock', ya que este proceso puede ejecutarse tanto de forma diaria como manual 
            ProcesoOcupado = true;

            try
            {
                OnInfoLog("Iniciando integración de pedidos confirmados de Inlog");

                List<wms_orden_cabecera_result> ordenesVenta = null;
                List<wms_orden_detalle_result> detalles = null;
                // Each order header is joined to its dispatch detail (codped) and dispatch header
                // (CODCOT), so an order appears once per matching dispatch row and carries that
                // row's weight, boxes, bags and canast; numext and numfic are padded with null and
                // 0 to fit wms_orden_cabecera_result.
                string sql = @"SELECT CAST(confirpedcab.pedido as int) as id,
                                            confirpedcab.estado, 
                                           wms_confirdespdet.codcot, 
                                           CAST(wms_confirdespdet.orden as int) as orden, 
                                           wms_confirdespdet.pesped, 
                                           wms_confirdespdet.cajaco, 
                                            wms_confirdespdet.cajare, 
                                           CAST(wms_confirdespdet.bolsas as int) as bolsas, 
                                            wms_confirdespdet.canast,
                                            CAST(null as nvarchar) numext,
                                            CAST(0 as numeric) numfic
                                    FROM [wms_confirmacion_pedido_cabecera] confirpedcab INNER JOIN wms_confirmacion_despacho_detalle wms_confirdespdet ON confirpedcab.pedido = wms_confirdespdet.codped
                                                        INNER JOIN wms_confirmacion_despacho_cabecera confirmdespcabecera ON wms_confirdespdet.CODCOT = confirmdespcabecera.CODCOT
                                    WHERE confirpedcab.estado='PE' 
                                    ORDER BY wms_confirdespdet.codcot ";

                ordenesVenta = NoTrackingOC.Set<wms_orden_cabecera_result>().FromSqlRaw(sql).ToList();

                // Delivered units (canrec) come back row by row without summing;
                // ProcesarPedidoDeVenta groups them by article.
                sql = @"SELECT CAST(d.pedido as int) as documentoID,
                            it.articu as articuloID, 
                            it.canrec as cantidadunds,
                            CAST(0 as numeric) numfic
                     FROM wms_confirmacion_pedido_detalle it INNER JOIN wms_confirmacion_pedido_cabecera d ON it.pedido = d.pedido 
                        WHERE d.estado='PE' 
                        ORDER BY d.pedido ";

                detalles = NoTrackingOC.Set<wms_orden_detalle_result>().FromSqlRaw(sql).ToList();

                // Only the first header row per order id is kept and given all of that order's
                // lines, so an order joined to several dispatch rows is processed once, with the
                // values of its row that sorts first by codcot.
                var docsGroups = ordenesVenta.GroupBy(d => d.id).Select(Group => new { id = Group.Key, Group }).ToList();

                var ordenesVentaDetalles = new List<wms_orden_cabecera_result>();
                foreach (var G in docsGroups)
                {
                    var ordenVenta = ordenesVenta.First(t => t.id == G.id);
                    ordenVenta.detalles = detalles.Where(t => t.documentoID == G.id).ToList();
                    ordenesVentaDetalles.Add(ordenVenta);
                }

                // Orders are grouped by codcot so each dispatch header is handled as one unit.
                var wmsplanillasGroup = ordenesVentaDetalles.GroupBy(t => t.codcot)
                           .Select(wms_pedidos_cab => new { codcot = wms_pedidos_cab.Key, Planillas = wms_pedidos_cab.ToList() })
                           .ToList();

                foreach (var wmsplanilla in wmsplanillasGroup)
                {
                    foreach (var wmspedido in wmsplanilla.Planillas.ToList())
                    {
                        if (wmspedido.estado != "OK")
                        {
                            int idDocuemnto = wmspedido.id;
                            using (UnitOfWorkEF UoW = UoWCreator.Invoke())
                            {
                                documento Documento = UoW.DocumentoRepo.GetById(idDocuemnto);
                                if (Documento == null)
                                {
                                    throw new ApplicationException($"No se encontró el Id. documento {idDocuemnto} en PRITELOR");
                                }
                                if (Documento.estadoproceso != (int)EstadoProcesoSistema.Procesado)
                                {
                                    throw new ApplicationException($"El documento {Documento.tipo}-{Documento.numero} no se encuentra procesado en PRITELOR. El estado actual es '{Enum.GetName(typeof(EstadoProcesoSistema), Documento.estadoproceso)}'");
                                }
                                // Cargamos los itarts y los itfpagos en caso de que no hayan sido cargados                         
                                UoW.DC.Entry(Documento).Collection(t => t.itarts).Load();
                                UoW.DC.Entry(Documento).Collection(t => t.itfpagos).Load();

                                // The class decides how the confirmation is applied; any class
                                // other than the three handled stops the whole batch.
                                string clase = Documento.tipodoc.clasedoc;
                                if (clase == ClasesComprobante.Pedido.Codigo)
                                {
                                    await ProcesarPedidoDeVenta(UoW, Documento, wmspedido);
                                }
                                else if (clase == ClasesComprobante.SalidaDeInventarios.Codigo)
                                {
                                    await ProcesarSalidaActaBonificados(UoW, Documento, wmspedido);
                                }
                                else if (clase == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
                                {
                                    await ProcesarRemisionesDespacho(UoW, Documento, wmspedido);
                                }
                                else
                                {
                                    throw new ApplicationException("No soportado el tipo de transacción para este proceso");
                                }
                                // estadofludoc is read after the save, so the log shows the state
                                // the document ended in.
                                OnInfoLog($"El documento {Documento.tipo}-{Documento.numero} se cambió al estado '{Documento.estadofludoc}' correctamente, al igual que en las tablas de integración de Inlog");
                            }
                        }
                    }
                    // The dispatch header moves from 'PE' to 'C' only after every order in its
                    // group was handled, directly through the no-tracking context; an exception in
                    // any order leaves it at 'PE' and ends the run, and IntegrarWmsFacturarPedidos
                    // only reads 'C' headers.
                    NoTrackingOC.Database.ExecuteSqlRaw($@"UPDATE wms_confirmacion_despacho_cabecera SET estado='C' WHERE CODCOT={{0}} AND estado='PE'; ", wmsplanilla.codcot);
                    OnInfoLog($"Planilla de Inlog '{wmsplanilla.codcot}' fue procesada correctamente con todos sus pedidos");
                }
                OnInfoLog("Finalizada integración de pedidos confirmados de Inlog");
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error procesando pedidos confirmados de Inlog", ex);
            }
            finally
            {
                ProcesoOcupado = false;
            }
            return true;
        }

        /// <summary>
        /// Trims a sales order to what the warehouse delivered, copies packing data from the
        /// dispatch row, moves the order to ListoParaEmpaque and marks its staging rows so the
        /// invoicing step will pick it up.
        /// </summary>
        public async Task<documento> ProcesarPedidoDeVenta(UnitOfWorkEF UoW, documento PedidoVenta, wms_orden_cabecera_result docwms)
        {
            OnInfoLog($"Actualizando pedido de venta {PedidoVenta.tipo}-{PedidoVenta.numero} de acuerdo a Inlog");

            bool procesoactualizado = false;

            using (var DocBVenta = ERP.Sales.SalesDocumentFactory.Create(PedidoVenta, UoW, UoWCreator, false))
            {
                // Delivered units are summed per article code as sent, untrimmed; for example two
                // rows of 3 and 4 units become one entry with 7.
                var dr = docwms.detalles.GroupBy(t => t.articuloID)
                    .Select(detalles => new { articuloID = detalles.Key, sumCantidadUnds = detalles.Sum(t => t.cantidadunds), detalles })
                    .ToList();

                //Validacion de cantidad de items enviados por Inlog vs los que se guardaron en la tabla temporal

                int ItemsInlog = docwms.detalles.Count;
                // The raw count of warehouse rows must be at least the number of order lines with
                // a positive cantidadpres, or the batch stops; for example 4 rows against 5 such
                // lines throws.
                int ItemsPritelor = PedidoVenta.itarts.Where(t => t.cantidadpres > 0).Count();                

                if (ItemsInlog < ItemsPritelor)
                {
                    throw new ApplicationException($"El numero de articulos del pedido de Inlog no coinciden con las de PRITELOR. Pedido: {PedidoVenta.tipo}-{PedidoVenta.numero}, Id.pedido: {PedidoVenta.id},  Num.Items Inlog: {ItemsInlog}, Num.Items PRITELOR: {ItemsPritelor} ");
                }

                foreach (var artGWms in dr)
                {
                    // Busca el itart en la devolucion que viene de quien nos envia los datos, siempre vienen ordenados, pero creamos un diccionario 
                    // para que quede más flexible
                    List<itart> its = PedidoVenta.itarts.Where(t => t.articuloID == artGWms.articuloID.Trim()).OrderByDescending(t => t.especial).ToList();
                    
                    // The shortfall is ordered units minus delivered units over all the article's
                    // lines, which are sorted by especial descending; a negative shortfall,
                    // meaning more delivered than ordered, stops the batch. Order articles with no
                    // warehouse row are not visited and keep their quantity.
                    var cantidadPasaRegistroItart = its.Sum(t => t.cantidad) - artGWms.sumCantidadUnds;

                    if (cantidadPasaRegistroItart < 0)
                    {
                        throw new ApplicationException($"El artículo '{artGWms.articuloID}' en el pedido {PedidoVenta.tipo}-{PedidoVenta.numero} presenta una cantidad mayor a la pedida originalmente.");
                    }
                    decimal cantpres = 0;
                    bool procesarCantidad = false;
                    foreach (itart it in its)
                    {
                        cantpres = 0;
                        procesarCantidad = false;
                        // The shortfall is taken from lines in turn: a line no larger than what is
                        // left goes to cantidadpres 0, and the next line is reduced by the
                        // remainder. For example lines of 10 and 5 units with 4 delivered give a
                        // shortfall of 11: the first line goes to 0, leaving 1, and the second
                        // becomes (5 - 1) / factorpres; with 12 delivered only the first line
                        // changes, to (10 - 3) / factorpres.
                        if (cantidadPasaRegistroItart >= it.cantidad)
                        {
                            cantpres = 0;
                            cantidadPasaRegistroItart = cantidadPasaRegistroItart - it.cantidad;
                            procesarCantidad = true;
                        }
                        else if (cantidadPasaRegistroItart != 0)
                        {
                            cantpres = (it.cantidad.Value - cantidadPasaRegistroItart.Value) / it.factorpres;
                            cantidadPasaRegistroItart = 0;
                            procesarCantidad = true;
                        }
                        if (procesarCantidad)
                        {
                            // vrvalor3 keeps the presentation quantity from before the change.
                            it.vrvalor3 = it.cantidadpres;
                            DocBVenta.SetCantidadPres(cantpres, it);
                            procesoactualizado = true;
                        }
                    }
                }
                if (procesoactualizado)
                {
                    DocBVenta.CalculoVerticalItart();
                }

                // Weight, boxes, bags and canast come from the dispatch row picked when the orders
                // were grouped.
                PedidoVenta.peso = docwms.pesped;
                PedidoVenta.totalcajas = docwms.cajaco;
                PedidoVenta.totalvarios = docwms.cajare;
                PedidoVenta.canastas = docwms.canast.Trim();
                PedidoVenta.bolsas = docwms.bolsas;

                // An order already in SeparacionConfirmada keeps its state; any other state moves
                // to ListoParaEmpaque.
                if (PedidoVenta.estadofludoc != EstadosFludoc.SeparacionConfirmada.Codigo)
                {
                    WorkFlowHelper.ChangeStatusDocument(UoW.DC, PedidoVenta, EstadoDocumento.ListoParaEmpaque, UoW.DC.CurrentUser, null, UoW.DC.GetDateTimeWithElapsedTime(-1));
                }

                ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
                // Marks the order's header and detail rows 'OK' and its dispatch detail rows 'C',
                // touching only rows still in 'PE'; a 'C' dispatch detail is what
                // IntegrarWmsFacturarPedidos looks for.
                ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_pedido_cabecera SET estado='OK' WHERE pedido={{0}} AND estado='PE';
                                                        UPDATE wms_confirmacion_pedido_detalle SET estado='OK' WHERE pedido={{0}} AND estado='PE';
                                                        UPDATE wms_confirmacion_despacho_detalle SET estado='C' WHERE codped={{0}} AND estado='PE'; ";

                ejecutarSql.SentenciaSQLParametros = new object[] { docwms.id.ToString() };

                var scopeSave = new DocSaveManager(UoW, DocBVenta.Documento);
                await DocBVenta.SaveDocumentAsync(scopeSave, null, ejecutarSql);
            }
            OnInfoLog($"Pedido de venta {PedidoVenta.tipo}-{PedidoVenta.numero} sincronizado con Inlog correctamente");

            return PedidoVenta;
        }

        /// <summary>
        /// Applies the same per-line adjustment as the inventory-note path to an inventory exit on
        /// a dispatch, copies the packing data and runs the same three staging UPDATEs as for sales
        /// orders, without changing the document's flow state.
        /// </summary>
        public async Task<documento> ProcesarSalidaActaBonificados(UnitOfWorkEF UoW, documento SalidaInventario, wms_orden_cabecera_result docwms)
        {
            OnInfoLog("Actualizando salida inventario actas de acuerdo a Inlog. " + SalidaInventario.tipo + "-" + SalidaInventario.numero);

            bool procesoactualizado = false;

            DocNotinv DocBNotaInv = ERPLocator.Current.FabricaDocNotaInven(SalidaInventario, UoW);

            foreach (var itwms in docwms.detalles)
            {
                // Identificar en el documento que cantidad mandamos desde wms
                var it = SalidaInventario.itarts.SingleOrDefault(t => t.articuloID == itwms.articuloID.Trim());
                if (it != null)
                {
                    decimal cantpres = itwms.cantidadunds / it.factorpres;

                    if (it.cantidad != null && it.cantidad != itwms.cantidadunds)
                    {
                        it.vrvalor3 = it.cantidadpres; //autocrea control inline cwms integracion del campo itart                   
                        DocBNotaInv.SetCantidadPres(cantpres, it);
                        procesoactualizado = true;
                    }
                }
            }

            // si hace falta ajustar inventario
            if (procesoactualizado)
            {
                DocBNotaInv.TotalizarCosto();
                DocBNotaInv.TotalizarIva();
            }

            // Packing values are copied whether or not any quantity changed.
            SalidaInventario.peso = docwms.pesped;
            SalidaInventario.totalcajas = docwms.cajaco;
            SalidaInventario.totalvarios = docwms.cajare;
            SalidaInventario.canastas = docwms.canast;
            SalidaInventario.bolsas = docwms.bolsas;


            ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
            // Same UPDATEs as for sales orders, so exits also reach 'C' on the dispatch detail for
            // invoicing.
            ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_pedido_cabecera SET estado='OK' WHERE pedido={{0}} AND estado='PE';
                                                            UPDATE wms_confirmacion_pedido_detalle SET estado='OK' WHERE pedido={{0}} AND estado='PE';
                                                            UPDATE wms_confirmacion_despacho_detalle SET estado='C' WHERE codped={{0}} AND estado='PE'; ";

            ejecutarSql.SentenciaSQLParametros = new object[] { docwms.id.ToString() };

            var scopeSave = new DocSaveManager(UoW, DocBNotaInv.Documento);
            await DocBNotaInv.SaveDocumentAsync(scopeSave, null, ejecutarSql);

            OnInfoLog("Salida inventario actas actualizada correctamente. " + SalidaInventario.tipo + "-" + SalidaInventario.numero);

            return SalidaInventario;
        }

        /// <summary>
        /// Same steps as ProcesarSalidaActaBonificados for a dispatch remittance, using the sales
        /// wrapper and CalculoVerticalItart for the totals.
        /// </summary>
        public async Task<documento> ProcesarRemisionesDespacho(UnitOfWorkEF UoW, documento remisionDespacho, wms_orden_cabecera_result docwms)
        {
            OnInfoLog("Actualizando remision de despacho de acuerdo a Inlog. " + remisionDespacho.tipo + "-" + remisionDespacho.numero);

            bool procesoactualizado = false;

            ERP.Sales.SalesDocument DocBremision = ERP.Sales.SalesDocumentFactory.Create(remisionDespacho, UoW, UoWCreator, false);

            foreach (var itwms in docwms.detalles)
            {
                // Identificar en el documento que cantidad mandamos desde wms
                var it = remisionDespacho.itarts.SingleOrDefault(t => t.articuloID == itwms.articuloID.Trim());
                if (it != null)
                {
                    decimal cantpres = itwms.cantidadunds / it.factorpres;

                    if (it.cantidad != null && it.cantidad != itwms.cantidadunds)
                    {
                        it.vrvalor3 = it.cantidadpres; //autocrea control inline cwms integracion del campo itart                   
                        DocBremision.SetCantidadPres(cantpres, it);
                        procesoactualizado = true;
                    }
                }
            }

            // si hace falta ajustar inventario
            if (procesoactualizado)
            {
                DocBremision.CalculoVerticalItart();
            }

            remisionDespacho.peso = docwms.pesped;
            remisionDespacho.totalcajas = docwms.cajaco;
            remisionDespacho.totalvarios = docwms.cajare;
            remisionDespacho.canastas = docwms.canast;
            remisionDespacho.bolsas = docwms.bolsas;


            ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
            ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_pedido_cabecera SET estado='OK' WHERE pedido={{0}} AND estado='PE';
                                                            UPDATE wms_confirmacion_pedido_detalle SET estado='OK' WHERE pedido={{0}} AND estado='PE';
                                                            UPDATE wms_confirmacion_despacho_detalle SET estado='C' WHERE codped={{0}} AND estado='PE'; ";

            ejecutarSql.SentenciaSQLParametros = new object[] { docwms.id.ToString() };

            var scopeSave = new DocSaveManager(UoW, DocBremision.Documento);
            await DocBremision.SaveDocumentAsync(scopeSave, null, ejecutarSql);

            OnInfoLog("Remision de despacho actualizada correctamente. " + remisionDespacho.tipo + "-" + remisionDespacho.numero);

            return remisionDespacho;
        }

        public async Task<bool> IntegrarWmsFacturarPedidos()
        {
            // Proceso ocupado es una variable que estamos utilizando como 'Lock', ya que este proceso puede ejecutarse tanto de forma diaria como manual 
            ProcesoOcupado = true;

            try
            {

                OnInfoLog("Iniciando proceso de creación de facturas pedidos confirmados");

                List<wms_planilla_result> planillas = null;
                List<wms_planilladetalle_result> detalles = null;
                string tmpped = null;
                // Reads dispatch headers in state 'C', left by IntegrarWmsPedidosConfirmados, and
                // their detail rows ordered by orden; docrelaID is padded as null because this
                // step is what fills it.
                string sql = $@"SELECT codcot,
                                            matcot, 
                                            pesmax, 
                                            CAST(feccar as date) as feccar, 
                                            volume, 
                                            estado,
                                            CAST(null as nvarchar) estcot
                                    FROM wms_confirmacion_despacho_cabecera WHERE estado='C' ";

                planillas = NoTrackingOC.Set<wms_planilla_result>().FromSqlRaw(sql).ToList();

                sql = $@"SELECT     CAST(wms_confirdespdet.codped as int) as codped,
                                           wms_confirdespdet.estado, 
                                           wms_confirdespdet.codcot, 
                                           CAST(wms_confirdespdet.orden as int) orden, 
                                           wms_confirdespdet.pesped,
                                           CAST(wms_confirdespdet.cajaco as int) cajaco, 
                                           wms_confirdespdet.cajare, 
                                           CAST(wms_confirdespdet.bolsas as int) bolsas, 
                                           wms_confirdespdet.canast,
                                           CAST(null as int) docrelaID
                                    FROM wms_confirmacion_despacho_detalle wms_confirdespdet
                                                        INNER JOIN wms_confirmacion_despacho_cabecera confirmdespcabecera ON wms_confirdespdet.CODCOT = confirmdespcabecera.CODCOT
                                    WHERE confirmdespcabecera.estado='C' ORDER BY confirmdespcabecera.codcot, wms_confirdespdet.orden ";

                detalles = NoTrackingOC.Set<wms_planilladetalle_result>().FromSqlRaw(sql).ToList();

                foreach (wms_planilla_result wmsPlanilla in planillas)
                {
                    wmsPlanilla.wmsplanilladetalles = detalles.Where(t => t.codcot == wmsPlanilla.codcot).ToList();
                }

                //Aca debemos consultar los pedidos a partir de planilla, por cada planilla una transaccions

                foreach (wms_planilla_result wmsPlanilla in planillas)
                {
                    // One unit of work and one Despachos helper serve all the orders of a dispatch
                    // header.
                    using (UnitOfWorkEF UoW = UoWCreator.Invoke())
                    {
                        var Despach = new Pritetra.WelneDor.CEDI.Despachos(UoW, UoWCreator);

                        foreach (var wmsPlanillaDet in wmsPlanilla.wmsplanilladetalles)
                        {
                            // Only detail rows still in 'C' are handled, so rows already moved to
                            // 'F' by an earlier run are skipped.
                            if (wmsPlanillaDet.estado == "C")
                            {
                                var docAConvertir = UoW.DocumentoRepo.GetById(wmsPlanillaDet.codped);
                                if (docAConvertir == null)
                                {
                                    throw new ArgumentNullException("DocAConvertir", $"No se encontró el documento en PRITELOR para el Id. documento {wmsPlanillaDet.codped}");
                                }
                                if (docAConvertir.estadoproceso != (int)EstadoProcesoSistema.Procesado)
                                {
                                    throw new ApplicationException($"El documento {docAConvertir.tipo}-{docAConvertir.numero} no se encuentra procesado en PRITELOR. El estado actual es '{Enum.GetName(typeof(EstadoProcesoSistema), docAConvertir.estadoproceso)}'");
                                }

                                ConfiguracionComandoSQL ejecutarSql = new ConfiguracionComandoSQL();
                                // The detail row moves to 'F' and records docrelaID, whose
                                // parameter starts as the document's own id;
                                // IntegrarWmsPlanillarFacturas later loads docrelaID and adds that
                                // document to the sheet unless it is of class Pedido.
                                ejecutarSql.SentenciaSQL = $@"UPDATE wms_confirmacion_despacho_detalle SET estado='F', docrelaID={{2}} WHERE CODCOT={{0}} AND CAST(CODPED as int)={{1}} AND estado='C'; ";
                                ejecutarSql.SentenciaSQLParametros = new object[] { wmsPlanillaDet.codcot, wmsPlanillaDet.codped, docAConvertir.id };

                                string clase = docAConvertir.tipodoc.clasedoc;

                                if (clase == ClasesComprobante.Pedido.Codigo)
                                {
                                    // For orders, parameter index 2 (the docrelaID value) is
                                    // listed in SentenciaSQLActualizarParametrosSQLConDocumentoID
                                    // and the command is handed to ConvertirPedidoAFactura.
                                    ejecutarSql.SentenciaSQLActualizarParametrosSQLConDocumentoID = new int[] { 2 };                                   

                                    OnInfoLog($"Iniciando creación de factura para el pedido {docAConvertir.tipo}-{docAConvertir.numero} asociado a planilla '{wmsPlanillaDet.codcot}' ");

                                    // The order's label is kept here because docAConvertir is
                                    // replaced by the invoice returned below.
                                    tmpped = docAConvertir.tipo + "-" + docAConvertir.numero;

                                    // An order with vrtotal zero is not invoiced and its command
                                    // never runs, so its dispatch row stays 'C' while the header
                                    // below still moves to 'F'; the sheet step only reads 'F'
                                    // rows, so such an order is not put on a sheet.
                                    if (docAConvertir.vrtotal == 0m)
                                    {
                                        OnInfoLog($"El pedido "+ tmpped+ " tiene todos sus items en cero. No se factura");
                                    }
                                    else { 
                                            
                                        docAConvertir = await Despach.ConvertirPedidoAFactura(wmsPlanillaDet.codped, false, ejecutarSql);
                                        
                                        OnInfoLog($"Finalizada creación de factura {docAConvertir.tipo}-{docAConvertir.numero} para el pedido {tmpped} asociado a planilla '{wmsPlanillaDet.codcot}' ");
                                    }

                                }
                                else if (clase == ClasesComprobante.SalidaDeInventarios.Codigo)
                                {
                                    // Exits and remittances are not converted: they are marked
                                    // revisado and not anulado and saved with the same command, so
                                    // docrelaID stays their own id.
                                    DocNotinv DocBNotaInv = ERPLocator.Current.FabricaDocNotaInven(docAConvertir, UoW);
                                    docAConvertir.revisado = true;
                                    docAConvertir.anulado = false;

                                    OnInfoLog($"Confirmando salida de inventario {docAConvertir.tipo}-{docAConvertir.numero} asociado a planilla '{wmsPlanillaDet.codcot}' ");

                                    var scopeSave = new DocSaveManager(UoW, DocBNotaInv.Documento);
                                    await DocBNotaInv.SaveDocumentAsync(scopeSave, null, ejecutarSql);

                                }
                                else if (clase == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
                                {
                                    SalesDocument DocBRemision = SalesDocumentFactory.Create(docAConvertir, UoW, UoWCreator, false);
                                    docAConvertir.revisado = true;
                                    docAConvertir.anulado = false;

                                    OnInfoLog($"Confirmando remision de despacho {docAConvertir.tipo}-{docAConvertir.numero} asociado a planilla '{wmsPlanillaDet.codcot}' ");

                                    var scopeSave = new DocSaveManager(UoW, DocBRemision.Documento);
                                    await DocBRemision.SaveDocumentAsync(scopeSave, null, ejecutarSql);
                                }
                                // SaveChanges runs after every detail row, including zero-total
                                // orders.
                                UoW.DC.SaveChanges();
                            }
                        }
                    }

                    // The header moves from 'C' to 'F' only after all of its rows were handled
                    // without an exception.
                    NoTrackingOC.Database.ExecuteSqlRaw($@"UPDATE wms_confirmacion_despacho_cabecera SET estado='F' WHERE CODCOT={{0}} AND estado='C'; ", wmsPlanilla.codcot);
                }
                OnInfoLog("Finalizado proceso de creación de facturas para pedidos confirmados");

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ProcesoOcupado = false;
            }

            return true;
        }

        /// <summary>
        /// Identifica todos los pedidos confirmados en WMS posteriormente agrupa los numfic(pedidos) por medio de la planilla y le copia la informacion desde PRITELOR.
        /// Proceso: Por cada pedido confirmado en WMS, obtenemos el documento Pritelor y lo migramos a una planilla con clase docEntity y su respectiva lógica de negocio y finalmente, actualizamos la 
        /// tabla de integración con 'P'
        /// </summary>
        public async Task<bool> IntegrarWmsPlanillarFacturas()
        {
            await Task.Delay(0);
            // Proceso ocupado es una variable que estamos utilizando como 'Lock', ya que este proceso puede ejecutarse tanto de forma diaria como manual 
            ProcesoOcupado = true;

            try
            {
                OnInfoLog("Iniciando proceso de planillaje de facturas");

                List<wms_planilla_result> planillas = null;
                List<wms_planilladetalle_result> detalles = null;

                // Reads dispatch headers in state 'F' and their detail rows, this time including
                // the docrelaID written by IntegrarWmsFacturarPedidos.
                string sql = @"SELECT codcot,
                                            matcot, 
                                            pesmax, 
                                            CAST(feccar as date) as feccar, 
                                            volume, 
                                            estado,
                                            CAST(null as nvarchar) estcot
                                    FROM wms_confirmacion_despacho_cabecera 
                                    WHERE estado='F' ";

                planillas = NoTrackingOC.Set<wms_planilla_result>().FromSqlRaw(sql).ToList();

                sql = $@"SELECT     CAST(wms_confirdespdet.codped as int) as codped,
                                           wms_confirdespdet.estado, 
                                           wms_confirdespdet.codcot, 
                                           CAST(wms_confirdespdet.orden as int) orden, 
                                           wms_confirdespdet.pesped,
                                           CAST(wms_confirdespdet.cajaco as int) cajaco, 
                                           wms_confirdespdet.cajare, 
                                           CAST(wms_confirdespdet.bolsas as int) bolsas, 
                                           wms_confirdespdet.canast,
                                           wms_confirdespdet.docrelaID
                                    FROM wms_confirmacion_despacho_detalle wms_confirdespdet
                                                        INNER JOIN wms_confirmacion_despacho_cabecera confirmdespcabecera ON wms_confirdespdet.CODCOT = confirmdespcabecera.CODCOT
                                    WHERE confirmdespcabecera.estado='F' ORDER BY confirmdespcabecera.codcot, wms_confirdespdet.orden ";

                detalles = NoTrackingOC.Set<wms_planilladetalle_result>().FromSqlRaw(sql).ToList();

                foreach (wms_planilla_result wmsPlanilla in planillas)
                {
                    wmsPlanilla.wmsplanilladetalles = detalles.Where(t => t.codcot == wmsPlanilla.codcot).ToList();
                }


                foreach (wms_planilla_result wmsPlanilla in planillas)
                {
                    using (UnitOfWorkEF UoW = UoWCreator.Invoke())
                    {
                        Pritetra.WelneDor.CEDI.Despachos Trans = null;
                        string nropredespacho = wmsPlanilla.codcot.ToString();
                        // An existing delivery sheet whose numexterno equals the codcot text is
                        // reused, so a rerun after a failure adds to that sheet instead of
                        // creating another.
                        var Planilla = UoW.PlaniEntregaRepo.BuscarPorNumExterno(nropredespacho);
                        if (Planilla == null)
                        {
                            Trans = new Pritetra.WelneDor.CEDI.Despachos(UoW, UoWCreator);

                            // A new sheet is of type Facturacion unless any of the header's order
                            // ids (codped) belongs to an exit or a dispatch remittance, which
                            // makes it Documentacion.
                            string tipoDocPlaniEntrega = TipoPlaniEntrega.Facturacion.Codigo;

                            var docsID = wmsPlanilla.wmsplanilladetalles.Select(t => t.codped).ToList();

                            if (UoW.DC.documento.Join(UoW.DC.tipodoc, d => d.tipo, td => td.codigo, (d, td) => new { d, td })
                                    .Where(h => docsID.Contains(h.d.id) && (h.td.clasedoc == ClasesComprobante.SalidaDeInventarios.Codigo || h.td.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo))
                                    .Select(h => h.d).Any())
                            {
                                tipoDocPlaniEntrega = TipoPlaniEntrega.Documentacion.Codigo;
                            }

                            Planilla = Trans.CrearPlanilla(tipoDocPlaniEntrega);
                            // The vehicle is found by plate matcot and must exist; its carrier
                            // becomes the sheet's carrier, and volume is converted to an int for
                            // ncajastotal.
                            var vehiculo = UoW.vehiculoRepo.GetQuery().SingleOrDefault(t => t.placa == wmsPlanilla.matcot);

                            if (vehiculo == null)
                            {
                                throw new ApplicationException($"No se encontró el vehiculo por la placa {wmsPlanilla.matcot}");
                            }
                            Planilla.vehiculoID = vehiculo.id;
                            Planilla.transportaID = vehiculo.transportaID;
                            Planilla.ncajastotal = Convert.ToInt32(wmsPlanilla.volume);

                            // Setting numexterno to the codcot text is what lets a later run find
                            // this sheet again.
                            Planilla.numexterno = nropredespacho;
                        }
                        else
                        {
                            Trans = new Pritetra.WelneDor.CEDI.Despachos(UoW, UoWCreator, Planilla);
                        }

                        EntityState PlanillaEstado = UoW.DC.Entry(Planilla).State;

                        foreach (var wmsplanilladetalle in wmsPlanilla.wmsplanilladetalles)
                        {
                            // Only 'F' rows are added, and each must have docrelaID or the batch
                            // stops; the missing-document message shows codped, not docrelaID.
                            if (wmsplanilladetalle.estado == "F")
                            {
                                if (wmsplanilladetalle.docrelaID == null)
                                {
                                    throw new ApplicationException($"No se encontró el docrelaID en wms_confirmacion_despacho_detalle para el pedido {wmsplanilladetalle.codped}");
                                }

                                var docaPlanillar = UoW.DocumentoRepo.GetById(wmsplanilladetalle.docrelaID);
                                if (docaPlanillar == null)
                                {
                                    throw new ArgumentNullException("DocAPlanillar", $"No se encontró el documento en PRITELOR para el Id. documento {wmsplanilladetalle.codped}");
                                }

                                // Documents of class Pedido are not added; invoices, exits and
                                // remittances are added at their dispatch orden.
                                if (docaPlanillar.tipodoc.clasedoc != ClasesComprobante.Pedido.Codigo)
                                {
                                    Trans.AgregarDocumentoAPlanilla(docaPlanillar, wmsplanilladetalle.orden, true);
                                }
                            }
                        }

                        // Saving the sheet, closing it and moving the header and detail rows from
                        // 'F' to 'P' share one ReadCommitted transaction on this unit of work's
                        // connection; leaving the block without Commit rolls all of it back.
                        using (var Transaction = UoW.DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                        {
                            Trans.Guardar();
                            Pritetra.WelneDor.CEDI.Despachos.CambiarEstadoPlanilla(UoW.DC, Trans.planientregaActual, EstadosPlaniEntrega.Cerrada.Codigo);

                            UoW.DC.Database.ExecuteSqlRaw($@"UPDATE wms_confirmacion_despacho_cabecera SET estado='P' WHERE CODCOT={{0}} AND estado='F'; ", wmsPlanilla.codcot);
                            UoW.DC.Database.ExecuteSqlRaw($@"UPDATE wms_confirmacion_despacho_detalle SET estado='P' WHERE CODCOT={{0}} AND estado='F'; ", wmsPlanilla.codcot);

                            Transaction.Commit();
                        }
                    }

                    OnInfoLog($"Finalizado proceso de planillar facturas {wmsPlanilla.codcot}");
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ProcesoOcupado = false;
            }

            return true;
        }

        /// <summary>
        /// Every message recorded by this instance through OnInfoLog and CrearLog, in the order
        /// written; nothing in this class clears it, so it keeps growing across runs.
        /// </summary>
        public List<wms_log_result> logs { get; set; }
        /// <summary>
        /// Builds one message text, records it through LogTran and in logs, and returns it. When an
        /// exception is given, msj is ignored and the messages of the exception and all of its
        /// inner exceptions are joined with spaces; for example outer "A" with inner "B" gives "A
        /// B".
        /// </summary>
        public string CrearLog(Exception ex, string msj = null, string tipomensaje = "error")
        {
            string msjlog = msj;
            if (ex != null)
            {
                msjlog = ex.Message ?? "";

                while (ex.InnerException != null)
                {
                    msjlog = msjlog + " " + ex.InnerException.Message;
                    ex = ex.InnerException;
                }
            }

            LogTran.RegistrarLogIntegracionWMS(UoWCreator, msjlog);

            var log = new wms_log_result();
            log.mensaje = msjlog;
            // The in-memory entry uses the local machine clock, while documents take their dates
            // from the context's GetDateTime.
            log.fecha = DateTime.Now;
            log.tipomensaje = tipomensaje;
            logs.Add(log);

            return msjlog;
        }

        #endregion
    }
}
