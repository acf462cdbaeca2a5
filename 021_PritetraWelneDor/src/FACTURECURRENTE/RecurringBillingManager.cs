/*
 * Lists recurring-billing documents and moves them through their billing workflow: it queries
 * invoices or pre-invoices by workflow state and status-date range, loads their item lines,
 * changes pre-invoice states, clones selected pre-invoices into invoices and creates new documents
 * from billing schedules. Read queries run on the context of the unit of work passed to the
 * constructor. Write methods open a fresh unit of work from the factory delegate for each document
 * or schedule row and commit one transaction for it, so a thrown exception ends the loop while
 * documents already committed stay changed. ProcessedDocsCount counts committed documents;
 * BillPreInvoices is the only method that resets it.
 */
namespace Pritetra.WelneDor.FACTURECURRENTE
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Fennetix.Common.Serialization;
    using ERP.Constants;
    using ERP.Constants.RecurringBilling;
    using ERP.Core;
    using ERP.Core.DatosExtra;
    using ERP.Core.Documents.Clone;
    using ERP.DAL.Core;
    using ERP.DAL.Repositories;
    using ERP.Entities;
    using ERP.Entities.Results.Document;
    using ERP.Entities.Results.RecurringBilling;
    using ERP.Sales;
    using Microsoft.EntityFrameworkCore;

    public class RecurringBillingManager
    {
        /// <summary>
        /// Context of the caller's unit of work; GetDocumentsResults and GetItDocumentResults query
        /// through it, while the state-changing methods work on their own units of work instead.
        /// </summary>
        public ERPContext DC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Creates a new unit of work; each document handled by the write methods gets its own
        /// instance, disposed after its transaction, so tracked entities do not build up across
        /// documents.
        /// </summary>
        private Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Built once from the caller's unit of work; supplies the invoice and pre-invoice document
        /// type codes and the flag that decides whether schedules produce pre-invoices.
        /// </summary>
        private SalesCompanySettings SalesCompanySettings;

        /// <summary>
        /// showoperationProgress(bool show, string caption="Por favor espere", string description="Realizando operación")
        /// </summary>
        public ShowOperationProgressDeleg ShowOperationProgress;

        /// <summary>
        /// UoW must not be null, because its DC and the settings are taken from it right away.
        /// </summary>
        public RecurringBillingManager(UnitOfWorkEF UoW, Func<UnitOfWorkEF> DelegateCreateUoW, ShowOperationProgressDeleg showOperationProgress)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            this.DelegateCreateUoW = DelegateCreateUoW;
            this.ShowOperationProgress = showOperationProgress;
            this.SalesCompanySettings = new SalesCompanySettings(UoW);
        }

        /// <summary>
        /// Start of an optional status-date range; it is applied only when FiltroFechaEstadoHasta
        /// is set too.
        /// </summary>
        public DateTime? FiltroFechaEstadoDesde { get; set; }

        /// <summary>
        /// End of the optional status-date range; GetDocumentsResults rewrites both ends in place
        /// to whole-day bounds.
        /// </summary>
        public DateTime? FiltroFechaEstadoHasta { get; set; }
    
        /// <summary>
        /// Picks the document type and state from the view, then returns the matching documents,
        /// newest number first. Facturas gives the invoice type in state Activo;
        /// PreFacturasAprobadas gives the pre-invoice type in RegistradoFacturacionProgramada;
        /// PreFacturasDesaprobadas gives the pre-invoice type in DesaprobadoFacturacionProgramada;
        /// any other view gives the pre-invoice type in Activo.
        /// </summary>
        public async Task<List<PedidoVentaResult>> GetDocumentsResults(RecurrBillingManagerStatusView recurrBillingManagerStatusView)
        { 
            EstadoDocumento estadocAFiltrar = EstadoDocumento.Activo;

            // Invoice type is the default; every view except Facturas replaces it with the
            // pre-invoice type below.
            var filtroTipoDocID = this.SalesCompanySettings.FavRecurrTipodocParaFactura.Value;

            if (recurrBillingManagerStatusView != RecurrBillingManagerStatusView.Facturas)
            {
                filtroTipoDocID = this.SalesCompanySettings.FavRecurrTipodocParaPreFactura.Value;
            }

            if (recurrBillingManagerStatusView == RecurrBillingManagerStatusView.PreFacturasAprobadas)
            {
                estadocAFiltrar = EstadoDocumento.RegistradoFacturacionProgramada;
            }
            else if (recurrBillingManagerStatusView == RecurrBillingManagerStatusView.PreFacturasDesaprobadas)
            {
                estadocAFiltrar = EstadoDocumento.DesaprobadoFacturacionProgramada;
            }

            // The inner join on terceroID1 drops documents whose client row does not exist; state
            // is compared as an int against the chosen enum value.
            var q = from d in this.DC.documento
                    join cli in this.DC.tercero on d.terceroID1 equals cli.id
                    where (int)d.estado == (int)estadocAFiltrar && d.tipodoc.codigo == filtroTipoDocID
                    select d;

            // When only one end is set, no date filter is applied at all.
            if (this.FiltroFechaEstadoDesde != null && this.FiltroFechaEstadoHasta != null)
            {
                // Widens the range to whole days: a start at 15:30 becomes 00:00:00 of that day
                // and an end at 08:10 becomes 23:59:59 of its day, so both days are fully
                // included.
                this.FiltroFechaEstadoDesde = new DateTime(this.FiltroFechaEstadoDesde.Value.Year, this.FiltroFechaEstadoDesde.Value.Month, FiltroFechaEstadoDesde.Value.Day, 0, 0, 0);
                this.FiltroFechaEstadoHasta = new DateTime(this.FiltroFechaEstadoHasta.Value.Year, this.FiltroFechaEstadoHasta.Value.Month, FiltroFechaEstadoHasta.Value.Day, 23, 59, 59);
                q = q.Where(a => a.fechaestado >= this.FiltroFechaEstadoDesde && a.fechaestado <= this.FiltroFechaEstadoHasta);
            }

            // numero is text, so the descending order is by string; zero-padded numbers of equal
            // length sort the same as their numeric values. diasestadodoc is the number of days
            // from the status date to now, or 0 when there is no status date, and nitems is always
            // 0 here.
            var result = q.OrderByDescending(d => d.numero).Select(d => new PedidoVentaResult
            {
                Selecciona = false,
                diasestadodoc = d.fechaestado.HasValue ? DateHelper.DateDiff(DateHelper.DateInterval.Day, d.fechaestado.Value, DateTime.Now) : 0,
                documentID = d.id,
                estadodoc = (int)d.estado,
                NomFidePrograma = d.fideprograma.nombre,
                FideProgramaID = d.fideprogramaID,
                estadoproceso = (EstadoProcesoSistema)d.estadoproceso,
                fecha = d.fecha,
                logfecreo = d.logfecreo,
                nitems = 0,
                nomcliente = d.tercero.nombrecompleto,
                nomestadodoc = ConstantsHelper.GetDescription((EstadoDocumento)d.estado),
                numero = d.numero,
                numeroint = Convert.ToInt32(d.numero),
                numexterno = d.numexterno,
                terceroID = d.terceroID1,
                tipo = d.tipo,
                clasedoc = d.tipodoc.clasedoc,
                versionfila = d.versionfila,
                vriva = d.vriva,
                vrsubtotal = d.vrsubtotal,
                vrtotal = d.vrtotal
            }).ToListAsync();



            // The query was already started by ToListAsync above; awaiting here yields the rows.
            return await result;
        }

        /// <summary>
        /// Returns the item lines of the given documents. Left joins to articulo and to the parent
        /// item (itartpID) keep lines that have no article or no parent; for those, the parent's
        /// document number and type come back as empty strings.
        /// </summary>
        public async Task<List<ItartPedidoVentaResult>> GetItDocumentResults(List<PedidoVentaResult> facturaResults)
        {
            // Deferred sequence translated into an IN list by the query; an empty input list
            // yields no lines.
            var idsFacturas = facturaResults.Select(t => t.documentID);

            var itArtsResult = await (from i in this.DC.itart where idsFacturas.Contains(i.documentID)
                               join a in this.DC.articulo on i.articuloID equals a.id into articuloTmp
                               from a in articuloTmp.DefaultIfEmpty()
                               join p in this.DC.itart on i.itartpID equals p.id into itPTmp
                               from p in itPTmp.DefaultIfEmpty()
                               select new ItartPedidoVentaResult
                               {
                                   // A line without a quantity is reported as 0.
                                   cantidad = i.cantidad ?? 0,
                                   cantidadpres = i.cantidadpres,
                                   descripcion = i.detalle,
                                   documentID = i.documentID,
                                   Estado = (EstadoDocumento)i.estado,
                                   estadoproceso = i.estadoproceso,
                                   itemID = i.id,
                                   iva = i.iva,
                                   numeroDocPadre = p.documento != null ? p.documento.numero : string.Empty,
                                   orden = i.orden,
                                   OrdenPadre = p.orden,
                                   tipoComprobantePadre = p.documento != null ? p.documento.tipo : string.Empty,
                                   vrsubtotal = i.vrsubtotal,
                                   vrtotal = i.vrtotal,
                                   iddocPadre=p.documento.id
                               }).ToListAsync();

            return itArtsResult;
        }

        /// <summary>
        /// Sets every listed document, not only selected rows, to DesaprobadoFacturacionProgramada
        /// in both the general workflow state and the scheduled-billing state, together with all of
        /// its item lines. Each document is saved and committed on its own, then counted in
        /// ProcessedDocsCount.
        /// </summary>
        public async Task DisapprovePreInvoices(List<PedidoVentaResult> pedidosResults)
        {
            var preFacIdsToChangeState = (from t in pedidosResults select t.documentID).ToList();
            foreach (var prefacturaID in preFacIdsToChangeState)
            {
                using (var UoWEx = this.DelegateCreateUoW())
                {
                    // Loaded before the transaction starts; its itarts navigation is read below to
                    // reach the lines.
                    documento prefacturaACambiarEstado = UoWEx.DocumentoRepo.GetById(prefacturaID);

                    using (var trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        var descriptEstado = "Prefactura desaprobada";

                        // The general status and the scheduled-billing status both receive the
                        // same description and the same kind of timestamp.
                        WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, prefacturaACambiarEstado, EstadoDocumento.DesaprobadoFacturacionProgramada, UoWEx.DC.CurrentUser,
                            descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        WorkFlowHelper.ChangeStatusFactuPrograDocument(UoWEx.DC, prefacturaACambiarEstado, EstadoDocumento.DesaprobadoFacturacionProgramada, UoWEx.DC.CurrentUser,
                            descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        // Each line passes its own documento reference along with the line to the
                        // workflow helper.
                        foreach (var itemPedPrefacturado in prefacturaACambiarEstado.itarts)
                        {
                            await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, itemPedPrefacturado.documento, itemPedPrefacturado, EstadoDocumento.DesaprobadoFacturacionProgramada, UoWEx.DC.CurrentUser,
                            descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1), estadoEsFacturacion: true);

                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, itemPedPrefacturado.documento, itemPedPrefacturado, EstadoDocumento.DesaprobadoFacturacionProgramada, UoWEx.DC.CurrentUser,
                        descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        }

                        // Changes are saved before the commit; if either step throws, the
                        // transaction is disposed without a commit, which EF Core rolls back.
                        await UoWEx.BulkSaveChangesAsync();
                        trans.Commit();
                        ProcessedDocsCount++;
                    }
                }
            } 
        }

        /// <summary>
        /// Same flow as DisapprovePreInvoices, but the target is RegistradoFacturacionProgramada,
        /// which is the state GetDocumentsResults lists under PreFacturasAprobadas. Every listed
        /// document is processed, whatever its Selecciona value.
        /// </summary>
        public async Task CheckPreInvoicesAsSent(List<PedidoVentaResult> pedidosResults)
        {
            var preFacIdsToChangeState = (from t in pedidosResults
                                          select t.documentID).ToList();
            foreach (var prefacturaID in preFacIdsToChangeState)
            {
                using (var UoWEx = this.DelegateCreateUoW())
                {
                    documento prefacturaACambiarEstado = UoWEx.DocumentoRepo.GetById(prefacturaID);

                    using (var trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        var descriptEstado = "Prefactura enviada para aprobación";
                        WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, prefacturaACambiarEstado, EstadoDocumento.RegistradoFacturacionProgramada, UoWEx.DC.CurrentUser, descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        WorkFlowHelper.ChangeStatusFactuPrograDocument(UoWEx.DC, prefacturaACambiarEstado, EstadoDocumento.RegistradoFacturacionProgramada, UoWEx.DC.CurrentUser,
                            descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        foreach (var itemPedPrefacturado in prefacturaACambiarEstado.itarts)
                        {
                            await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, itemPedPrefacturado.documento, itemPedPrefacturado, EstadoDocumento.RegistradoFacturacionProgramada, UoWEx.DC.CurrentUser,
                            descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1), estadoEsFacturacion: true);

                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, itemPedPrefacturado.documento, itemPedPrefacturado, EstadoDocumento.RegistradoFacturacionProgramada, UoWEx.DC.CurrentUser,
                        descriptEstado, UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        }

                        await UoWEx.BulkSaveChangesAsync();
                        trans.Commit();
                        this.ProcessedDocsCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns listed documents and their lines to Activo, which is the state the default view
        /// lists. Only the general workflow state changes here; the scheduled-billing state is not
        /// touched.
        /// </summary>
        public async Task MovePreInvoicesDissaprovedToPreInvoices(List<PedidoVentaResult> pedidosActivosResults)
        {
            var preFacIdsToChangeState = (from t in pedidosActivosResults
                                          select t.documentID).ToList();
            foreach (var pedidoID in preFacIdsToChangeState)
            {
                using (var UoWEx = this.DelegateCreateUoW())
                {
                    documento pedidoACambiarEstado = UoWEx.DocumentoRepo.GetById(pedidoID);

                    using (var trans = UoWEx.DC.Database.BeginTransaction())
                    { 
                        WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, pedidoACambiarEstado, EstadoDocumento.Activo, UoWEx.DC.CurrentUser, "Pedido devuelto a prefactura", UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        foreach (var item in pedidoACambiarEstado.itarts)
                        {
                            await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, item.documento, item, EstadoDocumento.Activo, UoWEx.DC.CurrentUser,
                            "Pedido devuelto a prefactura", UoWEx.DC.GetDateTimeWithElapsedTime(-1), estadoEsFacturacion: true);
                        }

                        await UoWEx.BulkSaveChangesAsync();
                        trans.Commit();
                        this.ProcessedDocsCount++;
                    }
                }
            } 
        }

        /// <summary>
        /// Turns selected pre-invoices into invoices, one transaction per pre-invoice. Each run
        /// checks the row version, requires the processed state, clones the pre-invoice into the
        /// configured invoice type and links the lines. It then saves the invoice and marks the
        /// pre-invoice and its lines Facturado.
        /// </summary>
        public async Task BillPreInvoices(List<PedidoVentaResult> prefacturasResults)
        {
            // The counter restarts here, so after the call it holds the number of invoices created
            // by this run.
            ProcessedDocsCount = 0;

            // Only rows with Selecciona set are billed.
            var idsPrefacturasAFacturar = (from t in prefacturasResults where t.Selecciona select t.documentID).ToList();

            // A fresh settings instance is read here rather than the field, and it supplies the
            // invoice type code.
            var ss = new SalesCompanySettings(UoW);
            var fsTipodocID = ss.FavRecurrTipodocParaFactura.Value;

            // A missing invoice type stops the run before any document is touched.
            if (string.IsNullOrEmpty(fsTipodocID))
            {
                throw new ArgumentNullException("fsTipodocID", "No se estableció un tipo de documento para facturar las prefacturas. Configúrelo en el submodulo de facturacion recurrente");
            }

            // Pre-invoices are billed in ascending string order of numero.
            foreach (var gDoc in prefacturasResults.Where(t => idsPrefacturasAFacturar.Contains(t.documentID)).OrderBy(t=>t.numero))
            {
                using (var UoWEx = this.DelegateCreateUoW())
                {
                    int prefacturaID = gDoc.documentID;
                    // Lines and payment lines are loaded eagerly so the clone below can copy them.
                    documento prefacturaACambiarEstado = await UoWEx.DC.documento.Include(t => t.itarts).Include(t => t.itfpagos)
                        .SingleAsync(d => d.id == prefacturaID);

                    using (var trans = UoWEx.DC.Database.BeginTransaction())
                    {
                        // The UPDATE sets estado to itself, so it changes nothing. It only matches
                        // a row when versionfila still equals the loaded value, so 0 affected rows
                        // means the row changed or vanished since it was loaded. It also holds the
                        // row lock until the transaction ends.
                        var sentenciaVista = "UPDATE dbo.documento SET estado=documento.estado FROM documento inner join documento espejo ON espejo.id=documento.id WHERE documento.id={0} AND espejo.versionfila={1}  ";
                        // EF Core turns the {0} and {1} placeholders into parameters rather than
                        // splicing the values into the text.
                        if (await UoWEx.DC.Database.ExecuteSqlRawAsync(sentenciaVista, prefacturaACambiarEstado.id, prefacturaACambiarEstado.versionfila) == 0)
                        {
                            trans.Rollback();
                            throw new ApplicationException("Otro usuario modificó concurrentemente este documento. Se perderán los datos realizados por el usuario actual");
                        }

                        var be = UoWEx.DC.Entry(prefacturaACambiarEstado);
                        // Resets the tracked original values to the current database row, so the
                        // later save compares against what is stored now; property values already
                        // loaded on the entity are left as they are.
                        be.OriginalValues.SetValues(await be.GetDatabaseValuesAsync());


                        // Only pre-invoices in processing state Si are billed. Any other value
                        // rolls back and throws, which ends the whole loop, while earlier
                        // pre-invoices stay billed.
                        if (prefacturaACambiarEstado.estadoproceso != (int)EstadoProcesoSistema.Si)
                        {
                            trans.Rollback();
                            throw new ApplicationException($"El documento {prefacturaACambiarEstado.tipo}-{prefacturaACambiarEstado.numero} no está procesado. Se omitirá la acción..");
                        }

                        // Single throws when the configured code matches no document type or more
                        // than one.
                        var tipoDoc = UoWEx.TipoDocRepo.GetQuery().Include(t => t.tarete).Include(t => t.fpago).Single(t => t.codigo == fsTipodocID);

                        // Uses the data area of the loyalty program's cost center, or the document
                        // type's area when no program is found for the ID.
                        areadatos docAreaDatos = UoWEx.FideProgramaRepo.GetById(gDoc.FideProgramaID)?.ccosto.areadatos ?? tipoDoc.areadatos;
                        // The result exposes the new document, its cloned lines (each keeping
                        // originalID of its source line) and its cloned payment lines, all used
                        // below.
                        var dcClonado = DocumentCloneHelper.GetClonedDocument(prefacturaACambiarEstado, UoWEx, true, true, true, false, false, true, false, true);

                        var nuevoDocfactura = dcClonado.DocClonado;
                        UoWEx.DocumentoRepo.Add(nuevoDocfactura);

                        nuevoDocfactura.tipodoc = tipoDoc;
                        // docrela1ID links the invoice back to its pre-invoice.
                        nuevoDocfactura.docrela1ID = prefacturaID;
                        nuevoDocfactura.areadatosID = docAreaDatos.id;
                        nuevoDocfactura.areadatos = docAreaDatos;
                        nuevoDocfactura.estado = (short)EstadoDocumento.Activo;


                        // Each cloned line gets itartrID pointing to its source pre-invoice line.
                        // Any itpedrelafactuprog row for that source line is redirected to the new
                        // invoice line; SingleOrDefault throws if several rows exist for one line.
                        foreach (itart itPrefacturaClonada in dcClonado.ItartsClonados)
                        {
                            itPrefacturaClonada.itartrID = itPrefacturaClonada.originalID;
                            nuevoDocfactura.itarts.Add(itPrefacturaClonada);
                            var itprefacturas = UoWEx.DC.itpedrelafactuprog.SingleOrDefault(t => t.itprefacturaID == itPrefacturaClonada.originalID);

                            if (itprefacturas != null)
                            {
                                itprefacturas.itfactura = itPrefacturaClonada;
                            }
                        }                        

                        foreach (var itfpa in dcClonado.ItfpagosClonados)
                        {
                            // Payment lines take the document type's data area, which can differ
                            // from the area set on the invoice header.
                            itfpa.areadatosID = tipoDoc.areadatosID;
                            nuevoDocfactura.itfpagos.Add(itfpa);
                        }

                        // The invoice is dated with the context time, not with the pre-invoice
                        // date.
                        nuevoDocfactura.fecha = UoWEx.DC.GetDateTimeWithElapsedTime(-1);

                        // New invoice lines get general state Activo and scheduled-billing state
                        // Facturado; the header gets the same pair right after.
                        foreach (itart item in nuevoDocfactura.itarts)
                        {
                            await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, nuevoDocfactura, item, EstadoDocumento.Activo, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1), estadoEsFacturacion: true);
                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, nuevoDocfactura, item, EstadoDocumento.Facturado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        }

                        WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, nuevoDocfactura, EstadoDocumento.Activo, UoWEx.DC.CurrentUser, "Prefactura facturada", UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        WorkFlowHelper.ChangeStatusFactuPrograDocument(UoWEx.DC, nuevoDocfactura, EstadoDocumento.Facturado, UoWEx.DC.CurrentUser, "Prefactura facturada", UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        var docSaveMngr = new DocSaveManager(UoWEx, nuevoDocfactura);
                        // The invoice is saved before the pre-invoice states change; because all
                        // of it runs in one transaction, a failure there leaves the pre-invoice as
                        // it was.
                        await docSaveMngr.SaveDocumentAsync(true, TipoConsecNuevoDoc.UsaTipoDoc, false);

                        WorkFlowHelper.ChangeStatusDocument(UoWEx.DC, prefacturaACambiarEstado, EstadoDocumento.Facturado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1));
                        WorkFlowHelper.ChangeStatusFactuPrograDocument(UoWEx.DC, prefacturaACambiarEstado, EstadoDocumento.Facturado, UoWEx.DC.CurrentUser, null, UoWEx.DC.GetDateTimeWithElapsedTime(-1));

                        // One timestamp is taken per line and shared by its two state changes.
                        foreach (var itbi in prefacturaACambiarEstado.itarts)
                        {
                            var fechahoraEstadoFactura = UoWEx.DC.GetDateTimeWithElapsedTime(-1);
                            await WorkFlowHelper.ChangeStatusItart(UoWEx.DC, prefacturaACambiarEstado, itbi, EstadoDocumento.Facturado, UoWEx.DC.CurrentUser, null, fechahoraEstadoFactura, estadoEsFacturacion: true);
                            WorkFlowHelper.ChangeStatusFactuPrograItart(UoWEx.DC, prefacturaACambiarEstado, itbi, EstadoDocumento.Facturado, UoWEx.DC.CurrentUser, null, fechahoraEstadoFactura);
                        }

                        // Saves the remaining changes, including the pre-invoice states and
                        // relation updates, before the commit.
                        await UoWEx.SaveAsync();
                        trans.Commit();
                        this.ProcessedDocsCount++;
                    }
                }
            }
        }

        public async Task GenerateInvoicesFromASchedule(BindingList<FavRecurrProgramacionResult> favRecurrProgramacionResults)
        {
            string tipodocFacturaID = null;

            if (this.SalesCompanySettings.FavRecurrUsaPrefactura.Value)
            {
                tipodocFacturaID = this.SalesCompanySettings.FavRecurrTipodocParaPreFactura.Value;
            }
            else
            {
                tipodocFacturaID = this.SalesCompanySettings.FavRecurrTipodocParaFactura.Value;
            }

            if (string.IsNullOrEmpty(tipodocFacturaID))
            {
                throw new ArgumentNullException("tipodocFacturaID", "No se estableció un tipo de documento para generar la facturación recurrente. Configúrelo en el submodulo de facturacion recurrente");
            }

            var totalFacturas = favRecurrProgramacionResults.Count;
            var nFactura = 0;

            foreach (var favRecurrProgramacionResult in favRecurrProgramacionResults)
            {
                if (favRecurrProgramacionResult.Estado == RecurrBillingScheduleState.TODO)
                {
                    nFactura += 1;


                    var distribucionFactura = new List<FavRecurrClienteDistribFactu>();
                    // An empty DistribFact bills the whole schedule to its own client, with factor
                    // 1 added below.
                    if (!string.IsNullOrEmpty(favRecurrProgramacionResult.DistribFact))
                    {
                        distribucionFactura = JsonSerialization.Deserialize<List<FavRecurrClienteDistribFactu>>((favRecurrProgramacionResult.DistribFact ?? ""));
                    }

                    // This also covers JSON that holds an empty list.
                    if (!distribucionFactura.Any())
                    {
                        distribucionFactura.Add(new FavRecurrClienteDistribFactu() { ClienteID = favRecurrProgramacionResult.ClienteID, FactorDistribucion = 1 });
                    }

                    foreach (var distrib in distribucionFactura)
                    {
                        using (var externalUoW = this.DelegateCreateUoW())
                        {
                            var codigoCliente = distrib.ClienteID;
                            tipodoc tipodoc = externalUoW.TipoDocRepo.GetById(tipodocFacturaID);

                            var fideprograma = externalUoW.FideProgramaRepo.GetById(favRecurrProgramacionResult.FideProgramaID);
                            global::ERP.Entities.areadatos docAreaDatos = null;
                            global::ERP.Entities.bodega docBodega = null;

                            // With a loyalty program, its cost center's data area is used together
                            // with the warehouse of that area, and a missing warehouse throws.
                            // Without one, the document type's warehouse and area apply.
                            if (fideprograma != null)
                            {
                                docAreaDatos = fideprograma.ccosto.areadatos;
                                docBodega = externalUoW.BodegaRepo.Get(t => t.areadatosID == docAreaDatos.id);
                                if (docBodega == null)
                                {
                                    throw new InvalidOperationException($"No existe una bodega asociada al area de datos: {docAreaDatos.id} " + $"perteneciente al programa de fidelizacion: { favRecurrProgramacionResult.FideProgramaID}");
                                }
                            }

                            if (docBodega == null)
                            {
                                docBodega = tipodoc.bodega;
                            }

                            if (docAreaDatos == null)
                            {
                                docAreaDatos = tipodoc.areadatos;
                            }

                            documento nuevoDoc = new documento();
                            // The document date is the scheduled date, not the current time.
                            nuevoDoc.fecha = favRecurrProgramacionResult.FechaProgramacion;
                            nuevoDoc.fideprogramaID = favRecurrProgramacionResult.FideProgramaID;

                            externalUoW.DocumentoRepo.Add(nuevoDoc);
                            nuevoDoc.tipodoc = tipodoc;
                            nuevoDoc.areadatos = docAreaDatos;
                            nuevoDoc.areadatosID = docAreaDatos.id;
                            nuevoDoc.observac = favRecurrProgramacionResult.observac;

                            WorkFlowHelper.ChangeStatusDocument(externalUoW.DC, nuevoDoc, EstadoDocumento.Activo, externalUoW.DC.CurrentUser, "Facturación recurrente", externalUoW.DC.GetDateTimeWithElapsedTime(-1));

                            // In pre-invoice mode the document is flagged sincronizado and its
                            // scheduled-billing state starts at FacturacionAprobada.
                            if (this.SalesCompanySettings.FavRecurrUsaPrefactura.Value)
                            {
                                nuevoDoc.sincronizado = true;
                                WorkFlowHelper.ChangeStatusFactuPrograDocument(externalUoW.DC, nuevoDoc, EstadoDocumento.FacturacionAprobada, externalUoW.DC.CurrentUser, "Facturación recurrente", externalUoW.DC.GetDateTimeWithElapsedTime(-1));
                            }

                            SalesDocument salesDocumentFactura = SalesDocumentFactory.Create(nuevoDoc, externalUoW, this.DelegateCreateUoW);

                            // Numbered from the document type's consec, padded to ten digits: 57
                            // becomes "0000000057".
                            nuevoDoc.numero = tipodoc.consec.ToString().PadLeft(10,'0');
                            salesDocumentFactura.SetCliente(codigoCliente);
                            salesDocumentFactura.SetImpuestosCliente();
                            salesDocumentFactura.SetCcosto(fideprograma?.ccostoID);
                            salesDocumentFactura.SetBodegaDocumento(docBodega.codigo);
                            // Withholding tax IDs come from the schedule and are in place before
                            // CalcularRetenciones runs.
                            nuevoDoc.tareteID = favRecurrProgramacionResult.tareteID;
                            nuevoDoc.taricaID = favRecurrProgramacionResult.taricaID;
                            nuevoDoc.tarete_ivaID = favRecurrProgramacionResult.tarivaID;
                            nuevoDoc.taretecreeID = favRecurrProgramacionResult.tareteCreeID;

                            salesDocumentFactura.CalcularRetenciones(true);

                            // ToList takes a snapshot, so lines can be removed without changing
                            // the collection being enumerated.
                            foreach (var ifp in salesDocumentFactura.Itfpagos.ToList())
                            {
                                salesDocumentFactura.RemoveItfpago(ifp);
                            }

                            // Read without tracking; SingleOrDefault throws if the code matches
                            // several conditions, and no match throws below.
                            var cpago = externalUoW.CondiPagoRepo.GetQuery().Where(t => t.codigo == favRecurrProgramacionResult.CondiPagoID).Include(t => t.fpago).AsNoTracking().SingleOrDefault();

                            if (cpago == null)
                            {
                                throw new ApplicationException("No se estableció una condición de pago para la facturación");
                            }

                            // After the removals above, this condition supplies the document's
                            // only payment line.
                            salesDocumentFactura.AddItfpago(cpago, 0);
                            // Template lines are loaded with their article, which is the item
                            // added to the document.
                            var plantillasDetalle = await externalUoW.DC.favrecurrplantilladetalle.Include(t => t.articulo_articuloID).Where(plantdet => plantdet.favrecurrplantillaID == favRecurrProgramacionResult.PlantillaID).ToListAsync();

                            foreach (var plantDetalle in plantillasDetalle)
                            {
                                var servicio = plantDetalle.articulo_articuloID;

                                // Quantity is scaled by the client's share: a template quantity of
                                // 10 with factors 0.6 and 0.4 gives lines of 6 and 4.
                                var itServicio = salesDocumentFactura.AddItart(servicio, plantDetalle.valor, plantDetalle.cantidadpres * distrib.FactorDistribucion, true, false, null);

                                // With a program, the line's data area comes from the program's
                                // cost center; otherwise the document's area is used. Either way
                                // the line gets the document warehouse.
                                if (fideprograma != null)
                                {
                                    itServicio.areadatosID = fideprograma.ccosto.areadatosID;
                                    itServicio.areadatos = fideprograma.ccosto.areadatos;
                                }
                                else
                                {
                                    itServicio.areadatosID = docAreaDatos.id;
                                    itServicio.areadatos = docAreaDatos;
                                }

                                itServicio.bodegaID = docBodega.codigo;
                                itServicio.bodega = docBodega;

                                await WorkFlowHelper.ChangeStatusItart(externalUoW.DC, nuevoDoc, itServicio, EstadoDocumento.Activo, externalUoW.DC.CurrentUser, "Facturación recurrente", externalUoW.DC.GetDateTimeWithElapsedTime(-1), estadoEsFacturacion: true);

                                // In pre-invoice mode each line also gets scheduled-billing state
                                // FacturacionAprobada, matching the header.
                                if (this.SalesCompanySettings.FavRecurrUsaPrefactura.Value)
                                {
                                    WorkFlowHelper.ChangeStatusFactuPrograItart(externalUoW.DC, nuevoDoc, itServicio, EstadoDocumento.FacturacionAprobada, externalUoW.DC.CurrentUser, "Facturación recurrente", externalUoW.DC.GetDateTimeWithElapsedTime(-1));
                                }
                            }

                            // Only the save and the schedule status update run inside the
                            // transaction, so the document and the schedule row are committed
                            // together.
                            using (var tran = externalUoW.DC.Database.BeginTransaction())
                            {
                                var docSaveMngr = new DocSaveManager(externalUoW, nuevoDoc);
                                await salesDocumentFactura.SaveDocumentAsync(docSaveMngr, null, null, false, TipoConsecNuevoDoc.UsaTipoDoc);
                                // @p0 and @p1 bind, in order, the schedule ID and the new state.
                                await externalUoW.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.favrecurrprogramacion SET estado=@p1 WHERE id=@p0", favRecurrProgramacionResult.Id, RecurrBillingScheduleState.Generada);
                                tran.Commit();
                            }

                            // Every client document of the same row reports the same nFactura.
                            ShowOperationProgress.Invoke(true, "Por favor espere", $"Generada {nFactura} de {totalFacturas}");
                            docBodega = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets a schedule row to the given state in its own committed transaction, then shows a
        /// progress message; a null row throws before any database work. ProcessedDocsCount is not
        /// changed.
        /// </summary>
        public async Task ChangeSheduleStatus(FavRecurrProgramacionResult favRecurrProgramacionResult, RecurrBillingScheduleState status)
        {
            if (favRecurrProgramacionResult == null)
            {
                throw new ArgumentNullException("favRecurrProgramacionResult", "No se especificó una programación para cambiar el estado");
            }

            using (var UoWEx = this.DelegateCreateUoW())
            {
                using (var tran = UoWEx.DC.Database.BeginTransaction())
                {
                    await UoWEx.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.favrecurrprogramacion SET estado=@p1 WHERE id=@p0", favRecurrProgramacionResult.Id, status);
                    tran.Commit();
                }
            }

            this.ShowOperationProgress.Invoke(true, "Por favor espere", $"Cambiando estado");

        }

        /// <summary>
        /// Signature of the progress callback; the caption and description defaults apply when
        /// callers leave them out.
        /// </summary>
        public delegate void ShowOperationProgressDeleg(bool show, string caption = "Por favor espere", string description = "Realizando operación");
        /// <summary>
        /// Incremented after each committed document by the billing and state-change methods.
        /// </summary>
        public int ProcessedDocsCount { get; set; }
    }
}
