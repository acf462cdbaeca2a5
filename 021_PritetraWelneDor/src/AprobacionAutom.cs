/*
 * Automates approval steps for sales documents: picking stock for a warehouse transfer request,
 * splitting an order so lines whose article annex starts with TOXICO go to a separate document,
 * and turning an order into an invoice or dispatch remission, or an invoice or remission into a
 * return. The conversion methods follow one path: load the source with its details, clone it
 * through DocumentCloneHelper, give the clone a new type, number, dates and audit fields, reattach
 * the cloned lines, payments and flows, set workflow states, recalculate through a sales document
 * wrapper, then save through DocSaveManager with background process records. All methods share the
 * unit of work and context given to the constructor, and Dispose releases that unit of work.
 */
using System.Linq;
using System.Data;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.Entities;
using ERP.Constants;
using ERP.Core;
using System.Transactions;
using ERP.Sales;
using System.IO;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Data.Core.Clauses;
using ERP.Core.DatosExtra;
using ERP.Core.Datax;
using Fennetix.Common.Serialization;
using System.Net.Http;
using ERP;
using System.Collections.Generic;
using System;
using Pritetra.WelneDor.PrisaLix;
using Fennetix.Common.Core.Extensions;
using System.Threading.Tasks;
using ERP.Core.Documents.Clone;
using ERP.Core.WMS;
using ERP.DAL.Repositories;
using ERP.Integration.Contabilidad;
using System.Diagnostics;
using ERP.Core.DTO.Ese;
using Microsoft.EntityFrameworkCore;

namespace Pritetra.WelneDor
{
    public partial class AprobacionAutom : IDisposable
    {
        /// <summary>
        /// Signature of the progress handlers; each receives a plain text message, such as a step
        /// name or a percentage of lines processed.
        /// </summary>
        public delegate void ReportaProgresoAprobacionEventHandler(string mensaje);



        /// <summary>
        /// Supplies the target document type codes (TipdocSegmenta,
        /// TipdocConversionPedidoAFacturaID, TipdocConversionFacturaORemisionADevolucionID), the
        /// optional return warehouse BodegaDevolucionID and ParametrosCEDI.ValorMinimoVenta, which
        /// the methods below read.
        /// </summary>
        public AprobacionAutomParamContainer AprobacionAutomParamContainer;

        /// <summary>
        /// Raised directly by SepararMercanciaSoliciTraslabod and through
        /// RaiseReportProgressApproval; each raise checks for subscribers first.
        /// </summary>
        public event ReportaProgresoAprobacionEventHandler ReportaProgresoAprobacion;

        /// <summary>
        /// Context taken from UoW.DC in the constructor; every query, status change and SaveChanges
        /// here goes through it, so it must stay the context of UoW.
        /// </summary>
        public ERPContext OC { get; set; }

        /// <summary>
        /// Owned by this instance: Dispose(true) disposes it, so callers should not keep using it
        /// after disposing this object.
        /// </summary>
        public UnitOfWorkEF UoW { get; set; }

        /// <summary>
        /// Server time read once at construction; GetNewServerDateWithElapsedTime adds the
        /// stopwatch time to it and may shift it permanently.
        /// </summary>
        public DateTime FechaServidor { get; set; }

        /// <summary>
        /// Factory for extra units of work, passed on to the inventory and sales document
        /// factories.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;


        /// <summary>
        /// Started in the constructor together with the FechaServidor read, so its elapsed time
        /// approximates the server time that has passed since.
        /// </summary>
        Stopwatch Watch { get; set; }

        /// <summary>
        /// Guards Dispose so the unit of work is disposed at most once.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Reset to an empty string on every ConvertirPedidoAFactura call and filled only when the
        /// order total is zero, the one case where that method returns without creating an invoice
        /// and without throwing.
        /// </summary>
        public string ErrorFacturarPed { get; set; }

        public documento Documentoventa { get; set; }

        public bool CerrarUIAlTerminarProceso { get; set; }


        public UtildocFox oUtildocfox { get; set; }
        public AprobaautoFox oAprobaautofox { get; set; }
        /// <summary>
        /// Read only by ConvertirPedidoAFacturaORemisionAsync: when false, the primary process
        /// config also gets the new state for the released order lines.
        /// </summary>
        public bool GestionaPedidoDespachoDirecto { get; set; }
        /// <summary>
        /// When set, a remission created by ConvertirPedidoAFacturaORemisionAsync takes only its
        /// date part as fecha; when null, fecha is the full server date and time.
        /// </summary>
        public Nullable<DateTime> FechaParaNuevaRemisionDespachoPedidoDirecto { get; set; }

        /// <summary>
        /// Both checks run before anything is assigned, so a null argument leaves no half-built
        /// object; the parameter container is stored as given, without a check.
        /// </summary>
        public AprobacionAutom(UnitOfWorkEF UoW,
            Func<UnitOfWorkEF> delegateCreateUoW,
            AprobacionAutomParamContainer aprobacionAutomParamContainer)
        {
            if (UoW == null) throw new ArgumentNullException("UoW");
            if (delegateCreateUoW == null) throw new ArgumentNullException("delegateCreateUoW");

            this.UoW = UoW;
            OC = UoW.DC;
            DelegateCreateUoW = delegateCreateUoW;
            // Single server read that becomes the base value for GetNewServerDateWithElapsedTime;
            // the stopwatch starts right after it so both refer to nearly the same instant.
            FechaServidor = OC.GetDateTime();
            Watch = Stopwatch.StartNew();
            this.AprobacionAutomParamContainer = aprobacionAutomParamContainer;

        }

        /// <summary>
        /// Raises the progress event only when a handler is attached, which avoids invoking a null
        /// delegate.
        /// </summary>
        private void RaiseReportProgressApproval(string mensaje)
        {
            if (ReportaProgresoAprobacion != null)
            {
                ReportaProgresoAprobacion(mensaje);
            }
        }

        /// <summary>
        /// Returns FechaServidor plus the stopwatch time. Example: FechaServidor 10:00:00.000 and
        /// 2.5 s elapsed; a call with the default -1 returns 10:00:02.500 and changes nothing; a
        /// call with 500 first moves FechaServidor to 10:00:00.500 for good, then returns
        /// 10:00:03.000. Only -1 is a sentinel, so any other negative value moves the base
        /// backwards.
        /// </summary>
        public DateTime GetNewServerDateWithElapsedTime(int millisecondsToAdd = -1)
        {
            if (millisecondsToAdd != -1)
            {
                // Se coloca esta condición millisecondsToAdd != -1 porque puede haber la posibilidad de hacer
                // una operación matemática simple en donde lo que queda es igual a -1.
                FechaServidor = FechaServidor.AddMilliseconds(millisecondsToAdd);
            }
            // The sum is not stored, so repeated calls return increasing values as the stopwatch
            // runs, while any shift made above stays in FechaServidor.
            return FechaServidor.AddMilliseconds(Watch.Elapsed.TotalMilliseconds);
        }



        /// <summary>
        /// Picks stock for each unseparated normal line of a transfer request, recalculates totals
        /// on the inventory note, moves the request to Separado and saves everything with one
        /// SaveChanges; failures in totalling or saving come back as ApplicationException with the
        /// original as inner exception.
        /// </summary>
        public void SepararMercanciaSoliciTraslabod(int documentID, bool llamadadesdedocumento = false, bool docrefreshStore = true)
        {
            var docSoliciTraslabod = this.OC.documento.Where(d => d.id == documentID).FirstOrDefault();
            // Reload overwrites the tracked values with the database row, discarding unsaved
            // edits; pass docrefreshStore false to keep pending changes on the request.
            if (docrefreshStore) { OC.Entry(docSoliciTraslabod).Reload(); }

            // The picking object is built on top of the note document and a date that
            // FechaUltimoDia derives from the server time; both are disposed when the block ends,
            // after the save.
            using (var inventoryNoteDocument = new InventoryNoteDocumentFactory().Create(docSoliciTraslabod, UoW, DelegateCreateUoW))
            using (var invtypeTransfPicking = new InventoryTransferPickingFactory().Create(UoW, inventoryNoteDocument, OC.GetDateTimeWithElapsedTime(-1).FechaUltimoDia(), OC.CurrentUser))
            {
                //Validamos disponibilidad de traslados de bodega en bodega
                if (ReportaProgresoAprobacion != null)
                    ReportaProgresoAprobacion("Validando disponibilidad y separando mercancía");

                // A line whose especial is null counts as normal, since GetValueOrDefault turns
                // null into false.
                var itartsNormales = docSoliciTraslabod.itarts.Where(itnormal => !itnormal.especial.GetValueOrDefault()).ToList();

                // cont counts every normal line, including ones already separated, so the
                // percentage reflects position in the list, but a message is raised only for lines
                // picked in this call.
                int cont = 0;
                int total = itartsNormales.Count;
                foreach (var it in itartsNormales)
                {
                    cont++;
                    if (!it.separado.GetValueOrDefault())
                    {
                        decimal porcentajeAhora;
                        invtypeTransfPicking.ValidExistYSeparTraslaPed(it, 1);
                        porcentajeAhora = Convert.ToDecimal((Convert.ToDouble(cont) / Convert.ToDouble(total)) * 100);
                        porcentajeAhora = decimal.Round(porcentajeAhora, 2);
                        if (cont == total) { porcentajeAhora = 100; }
                        if (ReportaProgresoAprobacion != null)
                            ReportaProgresoAprobacion(string.Format("Validando disponibilidad y separando mercancía {0}%", porcentajeAhora.ToString("N2")));

                    }


                }
                //Totalizamos
                try
                {
                    // Totals are computed only after every line has been picked, so the cost sums
                    // include all the separations made in the loop.
                    inventoryNoteDocument.CalculoVerticalItart();
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error totalizando costo", ex);
                }

                //Modificamos el pedido con la separación
                try
                {
                    if (!inventoryNoteDocument.Documento.sincronizado)
                    { inventoryNoteDocument.Documento.sincronizado = true; }//Esto se hace porque no sincroniza solicitudes de traslado enviadas de DESKTOP a SEDI
                    // The status change is tracked in the same context, so it is written by the
                    // SaveChanges below together with the picking and the sync flag.
                    ERP.Core.WorkFlowHelper.ChangeStatusDocument(OC, docSoliciTraslabod, EstadoDocumento.Separado, OC.CurrentUser, null, OC.GetDateTimeWithElapsedTime(-1));

                    if (ReportaProgresoAprobacion != null)
                        ReportaProgresoAprobacion("Guardando cambios");
                    // One SaveChanges persists the picking, the sync flag and the new status
                    // together; any error in the status change or the save is wrapped with the
                    // same message.
                    this.OC.SaveChanges();
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Error modificando y guardando pedido con la separación", ex);
                }
            }
        }

        /// <summary>
        /// Splits an order by toxic lines and returns the saved documents, the new one first when
        /// created and the original always last. Only lines with quantity above zero count. With no
        /// toxic lines nothing splits; if every counted line is toxic, the original is only marked
        /// Aprobado; otherwise the toxic lines move to a clone of the order. Example: 5 counted
        /// lines, 2 toxic, gives a new document with 2 lines and an original with 3.
        /// </summary>
        public async Task<List<documento>> SegmentarPedido(int pedidoID, string ciudadclienteID)
        {
            List<documento> documentosList = new List<documento>();
            //Modificamos Pedido Original
            var docOriginal = await UoW.DocumentoRepo.GetWithDetailsAsync(
                pedidoID, true, true, true, true, false, false, false, false,
                true, false, true);
            var pedidoIDOriginal = docOriginal.id;
            documento docNuevo = null;
            // For the customer city equal to this fixed code no split is attempted; the order only
            // goes to Despachado and is saved below.
            if (ciudadclienteID != "73001")
            {
                // Extraer codigos toxicos
                var itartsConCantidad = docOriginal.itarts.Where(it => it.cantidad > 0);
                var itartIdsConCantidad = itartsConCantidad.Select(q => q.id).ToList();
                // A null anexo2 yields null through ?. and fails the == true test, so such lines
                // are not toxic; ToUpper makes the prefix check case-insensitive.
                var itartsToxicos = itartsConCantidad.Where(q => q.articulo.anexo2?.ToUpper().StartsWith("TOXICO") == true).ToList();
                var itartTextoxicosIDs = itartsToxicos.Select(q => q.id).ToList();

                if (itartsToxicos.Any())
                {
                    // Both lists come from the same quantity-filtered set, so equal counts mean
                    // every counted line is toxic and there is nothing to split off.
                    if (itartsToxicos.Count != itartIdsConCantidad.Count)
                    {
                        // With lazy loading off, reading navigation properties during cloning and
                        // adding does not start extra database queries; it is turned back on right
                        // after the clone is added.
                        this.OC.ChangeTracker.LazyLoadingEnabled = false;
                        // Clonar Registros
                        var clonedDoc = DocumentCloneHelper.GetClonedDocument(docOriginal, UoW, true, true, true, false, false, true, false, true);
                        // Extraer arreglos
                        var itartsInDocNuevo = clonedDoc.ItartsClonados;
                        var fpagos = clonedDoc.ItfpagosClonados;
                        var flujos = clonedDoc.FlujodocsClonados;
                        // Remover detalles
                        foreach (var item in itartsInDocNuevo.ToList())
                        {
                            if (!itartsToxicos.Any(t => t.id == item.originalID))
                                clonedDoc.ItartsClonados.Remove(item);
                        }
                        // Rebinds the local names after the removals so the attach loops below see
                        // the filtered collections.
                        itartsInDocNuevo = clonedDoc.ItartsClonados;
                        fpagos = clonedDoc.ItfpagosClonados;
                        flujos = clonedDoc.FlujodocsClonados;
                        // Insertar documento nuevo a la base de datos
                        docNuevo = clonedDoc.DocClonado;
                        this.UoW.DocumentoRepo.Add(docNuevo);
                        this.OC.ChangeTracker.LazyLoadingEnabled = true;
                        // Establecer relación de docrela con el documento clonado
                        docNuevo.docrela1ID = docNuevo.originalID;

                        // Cambiar estados de clonado y origen en flujo
                        WorkFlowHelper.ChangeStatusDocument(OC, docNuevo, EstadoDocumento.Aprobado, OC.CurrentUser, null, OC.GetDateTimeWithElapsedTime(-1));
                        WorkFlowHelper.ChangeStatusDocument(OC, docNuevo, EstadoDocumento.Despachado, OC.CurrentUser, null, OC.GetDateTimeWithElapsedTime(-1));

                        // Anular documento nuevo si el total no supera valor mínimo de venta
                        var TipoDocSegmentaEnVentaRemisionParaDespacho = OC.tipodoc.Where(t => t.codigo == AprobacionAutomParamContainer.TipdocSegmenta).SingleOrDefault();
                        if (TipoDocSegmentaEnVentaRemisionParaDespacho == null) throw new ApplicationException("No se especificó un tipo de documento vàlido para la creación del nuevo documento resultante de la segmentación");

                        //Para el documento nuevo se genera el consecutivo cuando ya se sepa que se generará por máximo o minimo de venta que queda el tipoDoc y numero
                        docNuevo.tipodoc = TipoDocSegmentaEnVentaRemisionParaDespacho;
                        docNuevo.tipo = TipoDocSegmentaEnVentaRemisionParaDespacho.codigo;

                        using (var docvent = ERP.Sales.SalesDocumentFactory.Create(docNuevo, UoW, DelegateCreateUoW, false))
                        {
                            // Vincular itarts, itfpago y flujodoc con el documento nuevo
                            foreach (var it in itartsInDocNuevo.ToList())
                            {
                                // Attaches each remaining toxic clone line through the sales
                                // document so it is registered as a line of the new document.
                                docvent.AddItart(it, true, false);
                            }

                            foreach (var fp in fpagos.ToList())
                            {
                                docNuevo.itfpagos.Add(fp);
                            }

                            foreach (var fl in flujos.ToList())
                            {
                                docNuevo.flujodocs.Add(fl);
                            }

                            // Recalculated after lines, payments and flows are attached, so
                            // vrtotal reflects only the toxic subset.
                            docvent.CalculoVerticalItart();

                            // Example: with a minimum of 50000 and a toxic subset totalling 30000,
                            // the new document is marked anulado but is still saved and returned.
                            if (docvent.Documento.vrtotal < AprobacionAutomParamContainer.ParametrosCEDI.ValorMinimoVenta.Value)
                            { docvent.Documento.anulado = true; }
                        }
                        //Eliminar los itarst del doc original que migraron al nuevo docuemnto
                        using (var docventOrig = ERP.Sales.SalesDocumentFactory.Create(docOriginal, UoW, DelegateCreateUoW, false))
                        {
                            // Removes from the original exactly the lines that were copied to the
                            // new document, iterating over a copy of the collection.
                            foreach (var it in docOriginal.itarts.ToList())
                            {
                                if (itartTextoxicosIDs.Contains(it.id))
                                {
                                    docventOrig.RemoveItart(it, ignoreCheckChildItem: true);
                                }
                            }
                            // The original is checked against the same minimum after its toxic
                            // lines are removed, and is voided if it falls below.
                            if (docOriginal.vrtotal < AprobacionAutomParamContainer.ParametrosCEDI.ValorMinimoVenta.Value)
                            { docOriginal.anulado = true; }
                        }
                    }
                    else
                    {
                        // Every counted line is toxic, so the whole order stays as it is and is
                        // only approved before the common dispatch step below.
                        WorkFlowHelper.ChangeStatusDocument(OC, docOriginal, EstadoDocumento.Aprobado, OC.CurrentUser, null, OC.GetDateTimeWithElapsedTime(-1));
                    }
                }
            }
            // Cambiar estado de pedido original en flujo
            WorkFlowHelper.ChangeStatusDocument(OC, docOriginal, EstadoDocumento.Despachado, OC.CurrentUser, null, OC.GetDateTimeWithElapsedTime(-1));
            //Creamos el proceso Backgroundtask
            if (docNuevo != null)
            {
                List<proceso> listProcess = new List<proceso>();
                // The process record refers to the original order by type, number and id, yet it
                // is saved with the new document's save call.
                var procesoInicialDespachoPedido1 = ProcessTaskManager.CreateProcessBussines(new ConfiguracionProcesoPedidoVenta
                {
                    TipoDocID = docOriginal.tipo,
                    NumeroDoc = docOriginal.numero,
                    DocumentoID = docOriginal.id
                }, OC.CurrentUser);
                listProcess.Add(procesoInicialDespachoPedido1);

                docNuevo.logfecreo = OC.GetDateTime();
                // Marcar como eliminados los itcontab, itart, itfpago y flujodoc que quedaron sin documento.
                foreach (var entry in OC.ChangeTracker.Entries()
                    .Where(t => new[] { EntityState.Added, EntityState.Modified }.Contains(t.State))
                    .Where(entr => entr.Entity is itcontab || entr.Entity is itart || entr.Entity is itfpago || entr.Entity is flujodoc)
                    .ToList()) // El ToList evita la excepción por modificar el ChangeTracker mientras se recorre
                {
                    if (entry.Entity is itcontab && ((itcontab)entry.Entity).documento == null)
                        entry.State = EntityState.Deleted;
                    else if (entry.Entity is itart && ((itart)entry.Entity).documento == null)
                        entry.State = EntityState.Deleted;
                    else if (entry.Entity is itfpago && ((itfpago)entry.Entity).documento == null)
                        entry.State = EntityState.Deleted;
                    else if (entry.Entity is flujodoc && ((flujodoc)entry.Entity).documento == null)
                        entry.State = EntityState.Deleted;
                }

                //Guardamos el documento con el docmanager
                var docSaveManager = new DocSaveManager(UoW, docNuevo);
                await docSaveManager.SaveDocumentAsync(true, TipoConsecNuevoDoc.ExternoPedido, false, false, listProcess);
                documentosList.Add(docNuevo);
            }
            else
            {
                // Without a split the original alone is saved, with the ExternoNuevo option and no
                // process list.
                var docSaveManager = new DocSaveManager(UoW, docOriginal);
                await docSaveManager.SaveDocumentAsync(false, TipoConsecNuevoDoc.ExternoNuevo);
            }
            documentosList.Add(docOriginal);
            return documentosList;
        }

        /// <summary>
        /// Converts an order into an invoice unless a non-voided invoice already refers to it, in
        /// which case the method returns without doing anything. A zero-total order fills
        /// ErrorFacturarPed, logs the error and returns. Otherwise the order is reloaded, cloned,
        /// retargeted to the configured invoice type, given the mapped state and customer taxes,
        /// and saved with a process that releases the order's separation and sets its flow state.
        /// </summary>
        public async Task ConvertirPedidoAFactura(string estadonuevo, bool EstadoCotizacion, int pedidoID, Guid? usuarioTurnoCajaAbiertoID)
        {

            bool exitefactu = false;
            try
            {
                // An invoice counts as existing when it is not voided, relates to the order
                // through docrela1ID, is a different document and its type is of the sales invoice
                // class.
                exitefactu = OC.documento.Where(d => d.anulado == false && d.docrela1ID == pedidoID && d.id != pedidoID && d.tipodoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo).Any();
            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error consultando si el documento {pedidoID} ya tiene una factura", ex);
            }
            // Cleared after the existence query, so a failing query leaves the previous message
            // untouched, while every other path starts empty.
            ErrorFacturarPed = "";

            turnocaja usuarioTurnocajaAbierto = null;
            if (usuarioTurnoCajaAbiertoID.HasValue)
            {
                usuarioTurnocajaAbierto = this.UoW.TurnoCajaRepo.GetById(usuarioTurnoCajaAbiertoID);
            }

            try
            {

                if (!exitefactu)
                {
                    // Pushes pending entity edits into the change tracker before the order is
                    // detached and loaded again.
                    this.OC.ChangeTracker.DetectChanges();

                    // Both the invoice class and the configured code must match; a type with the
                    // right code but another class is treated as not found.
                    var TipoDocFV = OC.tipodoc.Where(td => td.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo
                            && td.codigo == AprobacionAutomParamContainer.TipdocConversionPedidoAFacturaID)
                        .FirstOrDefault();

                    if (TipoDocFV == null)
                        throw new ApplicationException(String.Format("No se encontró la factura de venta '{0}' en la base de datos "
                        , AprobacionAutomParamContainer.TipdocConversionPedidoAFacturaID));

                    // Removes the order from tracking, so the load below reads it again from the
                    // database.
                    this.OC.DetachDocumento(pedidoID, true, true, false, true, true);

                    // Obtener el pedido
                    var docPed = await UoW.DocumentoRepo.GetWithDetailsAsync(
                        pedidoID, true, true, true, true, false, false, false, false,
                        false, false, true);

                    //Verificar que el pedido tenga valor total
                    if(docPed.vrtotal == 0)
                    {
                        ErrorFacturarPed = $"El pedido {docPed.tipo}-{docPed.numero} no se puede facturar debido a que tiene valor total 0\n";
                        //Creo un registro de error en la bitacora
                        LogTran.RegistrarErrorFacturarCEDI(UoW, docPed, "El pedido tiene valor total igual a 0");
                        return;
                    }

                    // Clonar los datos del pedido
                    var clonedDocument = DocumentCloneHelper.GetClonedDocument(docPed, UoW, true, true, true, false, false, true, false, true);
                    var docClonado = clonedDocument.DocClonado;

                    var docIDClonado = docClonado.originalID;
                    // The relation is cleared while the clone is added, then set to the clone's
                    // originalID once it is in the repository.
                    docClonado.docrela1ID = null;

                    UoW.DocumentoRepo.Add(docClonado);

                    docClonado.tipo = TipoDocFV.codigo;
                    // Example: a consec of 42 gives the number 0000000042.
                    docClonado.numero = TipoDocFV.consec.ToString().PadLeft(10, '0');
                    docClonado.docrela1ID = docIDClonado;

                    // One time read feeds both fecha (date part only) and logfecreo, so the two
                    // agree.
                    var dateTimeServerWithElapsedTime = OC.GetDateTime();
                    docClonado.fecha = dateTimeServerWithElapsedTime.Date;
                    docClonado.logfecreo = dateTimeServerWithElapsedTime;
                    docClonado.logusucreo = OC.CurrentUser;
                    // Modification, print and posting fields are reset so the invoice starts as a
                    // new document; turnocaja is the shift found above or null.
                    docClonado.logusumodi = null;
                    docClonado.logfemodi = null;
                    docClonado.logfecreopkt = null;
                    docClonado.logpcname = OSUtil.GetComputerName();
                    docClonado.logpcnamemodi = null;
                    docClonado.numimpre = 0;
                    docClonado.imputado = false;
                    docClonado.turnocaja = usuarioTurnocajaAbierto;

                    foreach (var it in clonedDocument.ItartsClonados)
                    {
                        docClonado.itarts.Add(it);
                        // Separation marks are cleared on the invoice lines; releasing the order's
                        // separation is left to the process configured below.
                        it.separado = null;
                    }

                    foreach (var fpago in clonedDocument.ItfpagosClonados.ToList())
                    {
                        docClonado.itfpagos.Add(fpago);
                        // Due dates are recomputed from each payment's plazo counted from the
                        // invoice date, not from the order's date.
                        fpago.fechaven = fpagoUtil.CalcularFechaVen(fpago.plazo, docClonado.fecha);
                    }

                    foreach (var flujo in clonedDocument.FlujodocsClonados.ToList())
                    {
                        docClonado.flujodocs.Add(flujo);
                    }

                    // estadonuevo is a string state mapped to an EstadoDocumento for the invoice;
                    // the same string is passed unmapped to the process below for the order.
                    WorkFlowHelper.ChangeStatusDocument(OC, docClonado, WorkFlowHelper.GetEquivalentStateForTheOldState(estadonuevo), OC.CurrentUser, null, OC.GetDateTimeWithElapsedTime(-1));

                    // The wrapper is used only to turn off box calculation and apply the
                    // customer's taxes; no totals recalculation runs here.
                    using (var docvent = ERP.Sales.SalesDocumentFactory.Create(docClonado, UoW, this.DelegateCreateUoW, false))
                    {
                        docvent.PermiteCalcularCajas = false;
                        docvent.SetImpuestosCliente();
                    }

                    List<proceso> listProcess = new List<proceso>();
                    //Creamos el proceso
                    ConfiguracionProcesoDocumentoBase configDocumento = DatosExtraHelper.GetConfigurationForCreateBaseDocumentProcess(docClonado.tipo, docClonado.numero, null);
                    // The process carries the work on the order: release its separation and set
                    // its flow state to estadonuevo.
                    configDocumento.LiberarSeparadoDocRela = true;
                    configDocumento.LiberarSeparadoDocRelaID = pedidoID;
                    configDocumento.NuevoEstadoFludoc = estadonuevo;
                    configDocumento.NuevoEstadoFludocDocumentID = pedidoID;
                    proceso procesoSecundarioAprobacionAutomFactura = ProcessTaskManager.CreateProcessBussines(configDocumento, OC.CurrentUser);
                    listProcess.Add(procesoSecundarioAprobacionAutomFactura);
                    //Guardamos el documento con Doc Save Manager
                    var docSaveManager = new DocSaveManager(UoW, docClonado);
                    await docSaveManager.SaveDocumentAsync(true, TipoConsecNuevoDoc.ExternoPedido, false, false, listProcess);


                    // Returning from inside the try means only the already-invoiced case falls
                    // through to the end of the method doing nothing.
                    return;
                }
            }
            catch (Exception ex)
            {
                // Wraps every error of the main block, including the missing-type
                // ApplicationException thrown above, with the order id.
                throw new ApplicationException($"Error convirtiendo el pedido {pedidoID} en factura", ex);
            }
        }

        /// <summary>
        /// Clones an order into an invoice or a dispatch remission, chosen by the class of the
        /// configured type. itartsClonaID limits the lines: null keeps all; otherwise listed lines
        /// stay, grouping lines stay when one of their children is listed, and the rest are
        /// removed. The saved clone carries two processes, a primary one for itself and a child one
        /// for the source order.
        /// </summary>
        public async Task<documento> ConvertirPedidoAFacturaORemisionAsync(EstadoDocumento nuevoEstadoDoc, bool EstadoCotizacion,
            int pedidoClonaID, List<int> itartsClonaID = null, turnocaja TurnoCajaActual = null)
        {
            try
            {
                this.OC.ChangeTracker.DetectChanges(); //Detectamos cambios antes de DetachDocumento porque los cambios de itart al estar separados en memoria al hacer el DetachDocuemnto
                //se estan deshaciendo los cambios para que no se guarden estos cambios y al hacer el DetectChanges los vuelve a pegar si larecuperación de itarts no se hizo con TrackingBehavior.NoTracking

                var TipoDocFactORemisionVenta = await OC.tipodoc.Where(td =>
                        // El tipo de documento puede ser de FV o RemisionParaDespacho
                        td.codigo == AprobacionAutomParamContainer.TipdocConversionPedidoAFacturaID)
                    .FirstOrDefaultAsync();

                if (TipoDocFactORemisionVenta == null)
                    throw new ApplicationException($"No se encontró el tipo de documento '{AprobacionAutomParamContainer.TipdocConversionPedidoAFacturaID}' en la base de datos");
                
                //Se valida que el tipo de documento sea factura de venta o remisión para despacho
                if (TipoDocFactORemisionVenta.clasedoc != ClasesComprobante.FacturaDeVenta.Codigo
                        && TipoDocFactORemisionVenta.clasedoc != ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
                    throw new ApplicationException($"El tipo de documento clase: {TipoDocFactORemisionVenta.clasedoc}, codigo: {TipoDocFactORemisionVenta.codigo} " +
                        $"no es una clase de documento valida para la conversión del pedido.");

                // Filled from the clone before it is retargeted, so they hold the source order's
                // type and number for the secondary process.
                string newTipoDocument = null;
                string newNumeroDocument = null;

                var pedidooriginal = await UoW.DocumentoRepo.GetWithDetailsAsync(
                        pedidoClonaID, true, true, true, true, false, false, false, false,
                        true, false, true);

                var clonedDocument = DocumentCloneHelper.GetClonedDocument(pedidooriginal, UoW, true, true, true, false, false, true, false, true);
                var docClonado = clonedDocument.DocClonado;
                
                // The clone is added directly to the context; marking its collections as loaded
                // stops EF from trying to load them from the database for the new entity.
                OC.documento.Add(docClonado);
                OC.Entry(docClonado).Collection(t => t.itarts).IsLoaded = true;
                OC.Entry(docClonado).Collection(t => t.itfpagos).IsLoaded = true;
                OC.Entry(docClonado).Collection(t => t.flujodocs).IsLoaded = true;

                newTipoDocument = docClonado.tipo;
                newNumeroDocument = docClonado.numero;

                // docrela1ID ends up as the order id passed in, and the customer is copied from
                // the loaded order.
                docClonado.docrela1ID = null;
                docClonado.tipodoc = TipoDocFactORemisionVenta;
                docClonado.tipo = TipoDocFactORemisionVenta.codigo;
                docClonado.numero = TipoDocFactORemisionVenta.consec.ToString().PadLeft(10, '0');
                docClonado.tercero = pedidooriginal.tercero;
                docClonado.docrela1ID = pedidoClonaID;

                var dateTimeServerWithElapsedTime = OC.GetDateTime();

                // The direct-dispatch date keeps only its date part, while the other branch keeps
                // the time of day of the server reading.
                if (FechaParaNuevaRemisionDespachoPedidoDirecto != null)
                {
                    //Cuando es un pedido directo
                    docClonado.fecha = FechaParaNuevaRemisionDespachoPedidoDirecto.Value.Date;
                }
                else
                {
                    //Cuando no
                    docClonado.fecha = dateTimeServerWithElapsedTime;
                }

                docClonado.logfecreo = dateTimeServerWithElapsedTime;
                var currentuser = OC.CurrentUser;
                docClonado.logusucreo = currentuser;
                docClonado.logusumodi = null;
                docClonado.logfemodi = null;
                docClonado.logfecreopkt = null;
                docClonado.logpcname = OSUtil.GetComputerName();
                docClonado.logpcnamemodi = null;
                docClonado.numimpre = 0;
                docClonado.imputado = false;
                docClonado.turnocaja = TurnoCajaActual;
                // Programmed-billing state starts at zero on the new document and on each of its
                // lines.
                docClonado.estadofactuprog = 0;

                // NOTA: Ojo si este flujo se va a usar para varios de los tipos de documentos CEDI
                var factuProgItpedIds = clonedDocument.ItartsClonados.Select(t => t.originalID).ToList();
                // Loaded once into memory as id, order line id and the pre-invoice state, so the
                // loop below needs no further queries.
                var itpedrelafactuprogs = await this.UoW.DC.itpedrelafactuprog.Where(t => factuProgItpedIds.Contains((int)t.itpedID))
                    .Select(t => new
                    {
                        id = t.itprefactura.id,
                        itpedID = t.itpedID,
                        estadofactuprog = (EstadoDocumento)t.itprefactura.estadofactuprog
                    }).ToListAsync();


                foreach (var it in clonedDocument.ItartsClonados)
                {
                    docClonado.itarts.Add(it);
                    it.documento = docClonado;
                    // Se envia el id del itart en el campo itartrID
                    it.itartrID = it.originalID;
                    it.separado = null;

                    //Se copia el costo total del itart clonado al itart del pedido
                    var itartorigen = pedidooriginal.itarts.Single(t => t.id == it.originalID);
                    itartorigen.vrcostototal = it.vrcostototal;

                    // If a relation exists and its state is not SinProcesar, the order line's
                    // vrvalor1 becomes 0 and the new line's too unless the state is
                    // ProcesandoCompra. Example: ProcesandoCompra zeroes only the order line;
                    // another processed state zeroes both; no relation or SinProcesar changes
                    // neither. Only the first relation per line is used.
                    var factuProgReg = itpedrelafactuprogs.Where(t => t.itpedID == it.originalID).FirstOrDefault();
                    if (factuProgReg != null && factuProgReg.estadofactuprog != EstadoDocumento.SinProcesar)
                    {
                        itartorigen.vrvalor1 = 0M;
                        if (factuProgReg.estadofactuprog != EstadoDocumento.ProcesandoCompra)
                            it.vrvalor1 = 0M;
                    }

                    it.estadofactuprog = 0;

                }
                // Payments are copied only to invoices, so a remission ends up with no payment
                // lines.
                if (TipoDocFactORemisionVenta.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                {
                    foreach (var itf in clonedDocument.ItfpagosClonados)
                    {
                        docClonado.itfpagos.Add(itf);
                        itf.documento = docClonado;
                        itf.fechaven = fpagoUtil.CalcularFechaVen(itf.plazo, docClonado.fecha);
                    }
                }
                foreach (var flu in clonedDocument.FlujodocsClonados)
                {
                    docClonado.flujodocs.Add(flu);
                    flu.documento = docClonado;
                }

                // Starts as the requested state and can switch to Remisionado in the loyalty check
                // below; it is never switched back.
                EstadoDocumento nuevoEstadoActual = nuevoEstadoDoc;

                //VALIDAMOS EL PUNTO DE PROGRAMA DE FIDELIZACIÓN
                var fidePrograma = this.UoW.FideProgramaRepo.GetQuery().SingleOrDefault(t => t.id == docClonado.fideprogramaID);
                if (!string.IsNullOrEmpty(docClonado.datosextra))
                {
                    var datosextraPedido = DatosExtraHelper.FindObject<PedidoVentaValemasDatosExtra>(docClonado.datosextra);
                    // Extra data that lacks the expected object, a null IdPrograma or a program
                    // missing from the catalogue each stop the conversion with its own exception.
                    if (datosextraPedido == null) throw new ApplicationException($"No hay datos extra del tipo {nameof(PedidoVentaValemasDatosExtra)}");

                    var idPrograma = datosextraPedido.IdPrograma;

                    if (idPrograma == null) { throw new ApplicationException($"No se especificó un {nameof(PedidoVentaValemasDatosExtra.IdPrograma)} válido en los datos extra del pedido de valemas"); }
                    if (fidePrograma == null) throw new ArgumentNullException("fideprograma", $"No se encontró el Id de programa: {datosextraPedido.IdPrograma} en el catalogo de programas de fidelización");
                }


                using (ERP.Sales.SalesDocument docvent = ERP.Sales.SalesDocumentFactory.Create(docClonado, UoW, this.DelegateCreateUoW, false))
                {
                    docvent.PermiteCalcularCajas = false;

                    if (TipoDocFactORemisionVenta.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo)
                    {
                        docvent.SetImpuestosCliente();
                    }

                    List<int> ItartsDespachoDirecto = new List<int>();
                            
                    foreach (var it in docClonado.itarts.ToList()) // DAR A LECTURA EL ITART
                    {
                        if (itartsClonaID != null)
                        {
                            if (itartsClonaID.Contains(it.originalID))
                            {
                                if (it.tipoit == TipoItartEnum.Itart)
                                {
                                    ItartsDespachoDirecto.Add(it.originalID);
                                }

                                //En remisión por despacho.

                                if (TipoDocFactORemisionVenta.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
                                {
                                    // For remissions, the order line's relation row, fetched or
                                    // created, is pointed at the new remission line.
                                    var itremidesp = await UoW.ItPedRelaDocCediRepo.GetOrCreateItPedRelaDocCediAsync(it.originalID);
                                    itremidesp.itremidesp = it;
                                }
                            }
                            else
                            {
                                if (it.tipoit == TipoItartEnum.Agrupacion && docvent.Itarts.Any(ditt => ditt.ordenpadre == it.orden && itartsClonaID.Contains(ditt.originalID)))
                                {
                                    //En remisión por despacho.
                                    if (TipoDocFactORemisionVenta.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo)
                                    {
                                        var itremidesp = await UoW.ItPedRelaDocCediRepo.GetOrCreateItPedRelaDocCediAsync(it.originalID);
                                        itremidesp.itremidesp = it;
                                    }
                                }
                                else
                                {
                                    // Lines that are neither listed nor parents of a listed line
                                    // are removed through the wrapper so it keeps its own line
                                    // list in step.
                                    docvent.RemoveItart(it, true, false);
                                    continue;
                                }
                            }
                        }

                    }

                    // Totals are recalculated after filtering, so they cover only the kept lines.
                    docvent.CalculoVerticalItart();

                    foreach (var it in docClonado.itarts.ToList())
                    {
                        // Lines with loyalty extra data can move the state to Remisionado, and the
                        // change carries over to later lines and the document. Example: A without
                        // extra data, B with money value 0 in a program that does not bill points,
                        // C with value 1500; A and B get the requested state, while C and the
                        // document get Remisionado.
                        var itDatosExtra = DatosExtraHelper.FindObject<ItartPedidoVentaValemasDatosExtra>(it.datosextra);
                        if (itDatosExtra != null)
                        {
                            if (fidePrograma.facturapuntos == true) //SOLO SI EL PUNTO DE PROGRAMA DE FIDELIZACIÓN GENERA PUNTOS AL FACTURAR
                            {
                                nuevoEstadoActual = EstadoDocumento.Remisionado;
                            }
                            else
                            {
                                var vrItemVentaEnDinero = itDatosExtra.ValorVentaEnDinero;
                                if (vrItemVentaEnDinero != decimal.Zero)
                                {
                                    nuevoEstadoActual = EstadoDocumento.Remisionado;
                                }
                            }
                        }
                        // Each line's state change is stamped with the server time plus elapsed
                        // time, without shifting the base.
                        await WorkFlowHelper.ChangeStatusItart(OC, docClonado, it, nuevoEstadoActual, OC.CurrentUser, null, GetNewServerDateWithElapsedTime(-1), true);
                    }
                    WorkFlowHelper.ChangeStatusDocument(OC, docClonado, nuevoEstadoActual, OC.CurrentUser, null, GetNewServerDateWithElapsedTime(-1));

                    List<proceso> listProcess = new List<proceso>();
                    ConfiguracionProcesoDocumentoBase configDocumento = DatosExtraHelper.GetConfigurationForCreateBaseDocumentProcess(docClonado.tipo, docClonado.numero, null);
                    // The two branches differ only in the new state for the released order lines,
                    // which is set when the order is not handled as direct dispatch.
                    if (this.GestionaPedidoDespachoDirecto)
                    {
                        configDocumento.LiberarSeparadoDocRela = true;
                        configDocumento.LiberarSeparadoDocRelaID = pedidoClonaID;
                        configDocumento.ItartsIdsDocrelaALiberar = ItartsDespachoDirecto;
                    }
                    else
                    {
                        configDocumento.LiberarSeparadoDocRela = true;
                        configDocumento.LiberarSeparadoDocRelaID = pedidoClonaID;
                        configDocumento.ItartsIdsDocrelaALiberar = ItartsDespachoDirecto;
                        configDocumento.NuevoEstadoItartsIdsDocrelaALiberar = nuevoEstadoDoc;
                    }
                    //Creamos el proceso primario
                    var procesoInicialDespachoPedido = ProcessTaskManager.CreateProcessBussines(configDocumento, OC.CurrentUser);
                    listProcess.Add(procesoInicialDespachoPedido);

                    //Creamos el proceso secundario
                    var configDocumentoSecundario = DatosExtraHelper.GetConfigurationForCreateBaseDocumentProcess(newTipoDocument, newNumeroDocument, pedidoClonaID);
                    configDocumentoSecundario.ValidarExistenciaInventario = false;
                    var procesoSecundarioAprobacionAutomFactura
                        = ProcessTaskManager.CreateProcessBussines(configDocumentoSecundario, OC.CurrentUser);
                    procesoSecundarioAprobacionAutomFactura.proceso_idpadre = procesoInicialDespachoPedido;
                    listProcess.Add(procesoSecundarioAprobacionAutomFactura);
                    //Guardamos el documento con Doc Save Manager
                    var docSaveManager = new DocSaveManager(UoW, docClonado);
                    await docSaveManager.SaveDocumentAsync(true, TipoConsecNuevoDoc.ExternoPedido, false, false, listProcess);
                }
                // The returned clone has already been saved; any error before this point is
                // rethrown with the order id.
                return docClonado;

            }
            catch (Exception ex)
            {
                throw new ApplicationException($"Error convirtiendo el pedido {pedidoClonaID} en factura/remision", ex);
            }

        }

        /// <summary>
        /// Clones an invoice or remission into a return of the configured type, keeping only the
        /// lines whose source id is in itartsFacturaVentaIDs. Each kept line is linked to its order
        /// line in itartsPedidoADevolver, and the configured return warehouse replaces the
        /// warehouse on the document, the return lines and the matched order lines. The saved
        /// return carries a process that sets nuevoEstadoDoc on all the given order lines.
        /// </summary>
        public async Task<documento> ConvertirFacturaORemisionPedidoADevolucion(EstadoDocumento nuevoEstadoDoc, int facturaORemisionOrigenID,
            List<int> itartsFacturaVentaIDs, List<itart> itartsPedidoADevolver)
        {
            try
            {
                this.OC.ChangeTracker.DetectChanges();
                var TipoDocDV = await OC.tipodoc
                    .Where(td => td.codigo == AprobacionAutomParamContainer.TipdocConversionFacturaORemisionADevolucionID)
                    .FirstOrDefaultAsync();

                if (TipoDocDV == null)
                {
                    throw new ApplicationException("No se encontró el tipo de documento '" + AprobacionAutomParamContainer.TipdocConversionFacturaORemisionADevolucionID + "' en la base de datos");
                }

                // Only sales returns or dispatch remission returns are accepted; any other class
                // stops before the source is loaded.
                if (TipoDocDV.clasedoc != ClasesComprobante.DevolucionesEnVenta.Codigo
                    && TipoDocDV.clasedoc != ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo)
                {
                    throw new ApplicationException($"El tipo de documento clase: {TipoDocDV.clasedoc}, codigo: {TipoDocDV.codigo} " + 
                        $"no es una clase de documento valida para la conversión del documento a devolución");
                }

                // The includes bring in the customer, the lines with article and warehouse, the
                // payments with their payment type and the flows, so these navigations are in
                // memory when the source is cloned.
                var queryable = OC.documento
                    .Include(t => t.tercero)
                    .Include(t => t.itarts).ThenInclude(t2 => t2.articulo)
                    .Include(t => t.itarts).ThenInclude(t2 => t2.bodega)
                    .Include(t => t.itfpagos).ThenInclude(t2 => t2.fpago)
                    .Include(t => t.flujodocs)
                    .Where(d => d.id == facturaORemisionOrigenID);

                var docFacturaORemisionOriginal = queryable.SingleOrDefault();

                int docIDOrigen = docFacturaORemisionOriginal.id;

                var clonedDocumentElement = DocumentCloneHelper.GetClonedDocument(
                    docFacturaORemisionOriginal, UoW, true, true, true, false, false, true, false, true);

                var docClonado = clonedDocumentElement.DocClonado;

                OC.documento.Add(docClonado);

                var newTipoDocument = docClonado.tipo;
                var newNumeroDocument = docClonado.numero;

                docClonado.docrela1ID = null;
                docClonado.tipo = TipoDocDV.codigo;
                docClonado.numero = TipoDocDV.consec.ToString().PadLeft(10, '0');
                docClonado.docrela1ID = docIDOrigen;

                // Date and creation time come from two separate server time calls, and the
                // creating user is taken from ERPApplication.Current.
                docClonado.fecha = OC.GetDateTimeWithElapsedTime(-1).Date;
                docClonado.logfecreo = OC.GetDateTimeWithElapsedTime(-1);
                docClonado.logusucreo = ERPApplication.Current.CurrentUser;
                docClonado.logusumodi = null;
                docClonado.logfemodi = null;
                docClonado.logfecreopkt = null;
                docClonado.logpcname = OSUtil.GetComputerName();
                docClonado.logpcnamemodi = null;
                docClonado.numimpre = 0;
                docClonado.imputado = false;

                // When a return warehouse is configured it replaces the cloned document's
                // warehouse; otherwise the source warehouse is kept.
                if (this.AprobacionAutomParamContainer.BodegaDevolucionID != null)
                    docClonado.bodegaID = this.AprobacionAutomParamContainer.BodegaDevolucionID;

                foreach (var itDevolClonadoDesdeFacturaORemi in clonedDocumentElement.ItartsClonados.ToList())
                {
                    // Lines not listed are never attached to the return.
                    if (itartsFacturaVentaIDs.Contains(itDevolClonadoDesdeFacturaORemi.originalID))
                    {
                        docClonado.itarts.Add(itDevolClonadoDesdeFacturaORemi);

                        // If the clone has no article, it is taken from the source line; Single
                        // throws unless exactly one source line matches.
                        if (itDevolClonadoDesdeFacturaORemi.articulo == null)
                            itDevolClonadoDesdeFacturaORemi.articulo = docFacturaORemisionOriginal.itarts
                                .Single(t => t.id == itDevolClonadoDesdeFacturaORemi.originalID)
                                .articulo;

                        //Cambiar estado itart
                        await WorkFlowHelper.ChangeStatusItart(OC,
                            docClonado, itDevolClonadoDesdeFacturaORemi, EstadoDocumento.Sincronizado, OC.CurrentUser,
                            null, GetNewServerDateWithElapsedTime(-1), true);

                        var itped = itartsPedidoADevolver.SingleOrDefault(t => t.id == itDevolClonadoDesdeFacturaORemi.itartrID);

                        itDevolClonadoDesdeFacturaORemi.itartrID = itDevolClonadoDesdeFacturaORemi.originalID;

                        if (itped != null)
                        {
                            // The order line's relation row points to the return line, and the
                            // return line stores the order line id in ref1 and copies its
                            // cancellation cause.
                            var itpedrelafactuprog = await UoW.ItPedRelaDocCediRepo.GetOrCreateItPedRelaDocCediAsync(itped.id);
                            itpedrelafactuprog.itdevolremidesp = itDevolClonadoDesdeFacturaORemi;

                            itDevolClonadoDesdeFacturaORemi.ref1 = itped.id.ToString();
                            itDevolClonadoDesdeFacturaORemi.causalestadoID = itped.causalestadoID;
                            itDevolClonadoDesdeFacturaORemi.causalcancelacion = itped.causalcancelacion;

                            // The order line is moved to the return warehouse as well, but only
                            // when one is configured.
                            if (this.AprobacionAutomParamContainer.BodegaDevolucionID != null && itped.bodegaID != this.AprobacionAutomParamContainer.BodegaDevolucionID)
                                itped.bodegaID = this.AprobacionAutomParamContainer.BodegaDevolucionID;
                        }

                        if (this.AprobacionAutomParamContainer.BodegaDevolucionID != null && itDevolClonadoDesdeFacturaORemi.bodegaID != this.AprobacionAutomParamContainer.BodegaDevolucionID)
                            itDevolClonadoDesdeFacturaORemi.bodegaID = this.AprobacionAutomParamContainer.BodegaDevolucionID;

                        //Quitamos el estado separado para que quede disponible en la bodega
                        itDevolClonadoDesdeFacturaORemi.separado = null;
                    }
                }

                // Payments are copied only to sales returns; their payment type is filled from the
                // source when missing, and due dates are counted from the return date.
                if (TipoDocDV.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                {
                    foreach (var itf in clonedDocumentElement.ItfpagosClonados)
                    {
                        docClonado.itfpagos.Add(itf);

                        if (itf.fpago == null)
                            itf.fpago = docFacturaORemisionOriginal.itfpagos.Single(t => t.id == itf.originalID).fpago;

                        itf.fechaven = fpagoUtil.CalcularFechaVen(itf.plazo, docClonado.fecha);
                    }
                }

                foreach (var flu in clonedDocumentElement.FlujodocsClonados)
                {
                    docClonado.flujodocs.Add(flu);
                }


                // Passing 500 moves the base server time forward for good, so the document's
                // status time is later than the line stamps made above and every later stamp of
                // this instance carries the shift.
                WorkFlowHelper.ChangeStatusDocument(OC, docClonado, nuevoEstadoDoc, OC.CurrentUser, null, GetNewServerDateWithElapsedTime(500));

                using (ERP.Sales.SalesDocument docvent = ERP.Sales.SalesDocumentFactory.Create(docClonado, UoW, this.DelegateCreateUoW, false))
                {

                    docvent.PermiteCalcularCajas = false;
                    if (TipoDocDV.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                    {
                        docvent.SetImpuestosCliente();
                    }

                    List<proceso> listProcess = new List<proceso>();
                    ConfiguracionProcesoFacturaVenta configDocumento = DatosExtraHelper.GetConfigurationForCreateFacturaVentaDocumentProcess(docClonado.tipo, docClonado.numero, null);
                    ConfigurationOperationChangeStatusDocument configOp = new ConfigurationOperationChangeStatusDocument();
                    // Every order line passed in receives nuevoEstadoDoc through the process,
                    // whether or not one of the kept return lines matched it.
                    configOp.NewStatusForItartsPedidoVentas = new List<NewStatusForItart>
                    {
                        new NewStatusForItart
                        {
                            NewStatus = nuevoEstadoDoc,
                            ItartsIDToApplyNewStatus = itartsPedidoADevolver.Select(t => t.id).ToList()
                        }
                    };
                    configDocumento.ConfigOperationChangeStatusDocument = configOp;
                    //Creamos el proceso primario
                    var procesoSecundarioAprobacionAutomFactura
                        = ProcessTaskManager.CreateProcessBussines(configDocumento, OC.CurrentUser);
                    listProcess.Add(procesoSecundarioAprobacionAutomFactura);

                    var docSaveManager = new DocSaveManager(UoW, docClonado);
                    // The return is saved together with the process configured above.
                    await docSaveManager.SaveDocumentAsync(true, TipoConsecNuevoDoc.ExternoPedido, false, false, listProcess);

                }

                return docClonado;
            }
            catch (Exception ex)
            {
                // All errors, including the type checks above, are rethrown with the source
                // document id.
                throw new ApplicationException($"Error convirtiendo la factura {facturaORemisionOrigenID} en devolucion", ex);
            }
        }

        /// <summary>
        /// Disposes the unit of work only on an explicit Dispose call; the flag makes later calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    UoW.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {

            Dispose(true);
            // Tells the runtime not to run a finalizer for this instance, since its resources are
            // already released.
            GC.SuppressFinalize(this);
        }
    }

}
