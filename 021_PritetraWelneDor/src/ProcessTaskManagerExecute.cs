/*
 * Runs one queued document process inside a database transaction. It first claims the process and
 * document rows with version-checked updates, then applies any optional workflow status changes.
 * It then hands the document to a processor chosen by its document class and records the outcome.
 * Success saves all tracked changes, appends a log entry to the process result and commits.
 * Failure rolls back, discards pending modifications, and writes the failed status, the log and a
 * transaction log row in separate statements. One unit of work, its context and the task
 * listener's log text are shared by every step.
 */
using Fennetix.Common.Core.Extensions;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Extensions;
using ERP.Core.WMS;
using ERP.Constants;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// One instance works over a single unit of work and context, so every call on it shares that
    /// context's tracked entities.
    /// </summary>
    public class ProcessTaskManagerExecute
    {
        /// <summary>
        /// Its context supplies the transaction, the raw SQL, the repositories and the change
        /// tracking used in each call.
        /// </summary>
        UnitOfWorkEF UoW = null;
        /// <summary>
        /// Passed unchanged to every processor constructor.
        /// </summary>
        Func<UnitOfWorkEF> DelegateCreateUoW = null;
        /// <summary>
        /// Its Log text is copied into each LogTareaPrograma entry and into the transaction log
        /// observation.
        /// </summary>
        LogTaskListener TaskSchedListen = null;

        /// <summary>
        /// Permite notificar el progreso de la tarea.
        /// </summary>
        Action<string> NotifyProgress;


        /// <summary>
        /// Stores the arguments as given; none is checked for null here.
        /// </summary>
        public ProcessTaskManagerExecute(UnitOfWorkEF UoW, 
                                         Func<UnitOfWorkEF> delegateCreateUoW, 
                                         LogTaskListener taskSchedListen,
                                         Action<string> notityProgress = null)
        {
            this.UoW = UoW;
            this.DelegateCreateUoW = delegateCreateUoW;
            this.TaskSchedListen = taskSchedListen;
            this.NotifyProgress = notityProgress;
        }


        /// <summary>
        /// Ejecuta un proceso directamente de manera síncrona
        /// </summary>
        /// <param name="proceResult"></param>
        /// <param name="docQueu"></param>
        public async Task<proceso> ProcessDocument(ProcesoResult proceResult, QueueDocument docQueu, ConfiguracionProcesoDocumentoBase parameterTask)
        {
            var DC = UoW.DC;
            proceso procesodoc;

            // This ReadCommitted transaction covers the claims, the processing and the final save;
            // each early return rolls it back explicitly.
            using (var trans = DC.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {

                // The lock must be obtained before anything is written; without it the method
                // throws and nothing has changed.
                bool okLock = await DC.GetLockIndicatorAsync(true);

                if (!okLock)
                {
                    throw new ApplicationException("No se pudo obtener un bloqueo exclusivo para realizar el procesamiento del documento.");
                }

                // Optimistic claim: state -1 is set only if versionfila still matches the queued
                // value, so a process already changed or taken by another run updates zero rows.
                int updated = await DC.Database.ExecuteSqlRawAsync("UPDATE dbo.proceso SET estado=-1 WHERE id={0} AND versionfila={1}",
                                                        proceResult.id, proceResult.versionfila);

                procesodoc = await UoW.ProcesoRepo.GetByIdAsync(proceResult.id);

                // A failed claim returns the process row as just read from the database and
                // touches nothing else.
                if (updated == 0)
                {
                    trans.Rollback();
                    return procesodoc;
                }

                // The same version check applies to the document: it is marked as processing only
                // if it is unchanged since it was queued.
                updated = await DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estadoproceso={2} WHERE documento.id={0} AND documento.versionfila={1}",
                                                      docQueu.documentoID, docQueu.versionfila, EstadoProcesoSistema.Procesando);

                // A changed document yields null, unlike the failed process claim above, which
                // returns the process row.
                if (updated == 0)
                {
                    trans.Rollback();
                    return null;
                }

                // State 4 is only tracked here; it reaches the database only if the processor
                // fails to run, because success overwrites it with 1 and failure with 3.
                procesodoc.estado = 4;
                // The loaded document with its items replaces the queued one, so the status
                // changes and the processor work on the same tracked entity.
                var documento = await UoW.DocumentoRepo.GetDocumentItartEntityForProcess(docQueu.documentoID,false);
                docQueu.documento = documento;

                // Legacy workflow state names are mapped to current states; when a target document
                // ID is given, the change goes to that document by ID instead of the loaded one.
                if (!string.IsNullOrEmpty(parameterTask.NuevoEstadoFludoc))
                {
                    if (parameterTask.NuevoEstadoFludocDocumentID == null)
                        WorkFlowHelper.ChangeStatusDocument(DC, docQueu.documento,
                            WorkFlowHelper.GetEquivalentStateForTheOldState(parameterTask.NuevoEstadoFludoc), DC.CurrentUser, null, DC.GetDateTimeWithElapsedTime(-1));
                    else
                        WorkFlowHelper.ChangeStatusDocumentDirectly(DC, parameterTask.NuevoEstadoFludocDocumentID.Value,
                            WorkFlowHelper.GetEquivalentStateForTheOldState(parameterTask.NuevoEstadoFludoc), DC.CurrentUser, null);
                }

                if (parameterTask.NuevoEstadoc != null)
                {
                    if (parameterTask.NuevoEstadocDocumentID == null)
                    {
                        // The document status is changed first with the process user, then each
                        // item gets the same status; timestamps come from
                        // GetDateTimeWithElapsedTime(-1).
                        WorkFlowHelper.ChangeStatusDocument(DC, docQueu.documento,
                            (EstadoDocumento)(parameterTask.NuevoEstadoc), procesodoc.usuario, null, DC.GetDateTimeWithElapsedTime(-1));
                        //dar tiempo al sql para pasar el segundo
                        DC.GetDateTimeWithElapsedTime(500);
                        // Items are changed one at a time, each awaited before the next.
                        foreach (var itart in docQueu.documento.itarts)
                        {
                            await WorkFlowHelper.ChangeStatusItart(DC, docQueu.documento, itart,
                                (EstadoDocumento)(parameterTask.NuevoEstadoc), procesodoc.usuario, null, DC.GetDateTimeWithElapsedTime(-1), true);
                        }
                    }
                    else
                        WorkFlowHelper.ChangeStatusDocumentDirectly(DC, parameterTask.NuevoEstadocDocumentID.Value,
                            (EstadoDocumento)(parameterTask.NuevoEstadoc), DC.CurrentUser, null);
                }


                // Tells the code after the try block whether the failed status and logs must still
                // be written outside the rolled-back transaction.
                bool operationIsCorrect = false;

                try
                {
                    ProcessDocument pd = null;
                    // The processor is chosen by document class code: payroll, sales orders, sales
                    // invoices and returns, purchases and warehouse transfers each have their own
                    // type, and any other class uses the base ProcessDocument. Only the transfer
                    // processor receives NotifyProgress.
                    if (docQueu.TipoDoc.clasedoc==ClasesComprobante.Nomina.Codigo)
                        pd = new Pritetra.WelneDor.Funciones.TareasProgramadas.ProcessPayroll(UoW, DelegateCreateUoW, docQueu, procesodoc, parameterTask);

                    else if (docQueu.TipoDoc.clasedoc == ClasesComprobante.Pedido.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.PedidoPOS.Codigo)
                        pd = new ProcessSalesOrder(UoW, DelegateCreateUoW, docQueu, procesodoc, parameterTask);

                    else if (docQueu.TipoDoc.clasedoc == ClasesComprobante.FacturaDeVenta.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.DevolucionEnVentaPOS.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.RemisionParaDespachoPedidoVenta.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.DevolucionDeRemisionParaDespacho.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.NotaDebitoVenta.Codigo)
                        pd = new ProcessSalesInvoice(UoW, DelegateCreateUoW, docQueu, procesodoc, parameterTask);

                    else if (docQueu.TipoDoc.clasedoc == ClasesComprobante.Compras.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.DevolucionEnCompra.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.RemisionRecepcionOrdenDeCompra.Codigo
                        || docQueu.TipoDoc.clasedoc == ClasesComprobante.OrdenDeCompra.Codigo)
                        pd = new ProcessPurchaseInvoice(UoW, DelegateCreateUoW, docQueu, procesodoc, parameterTask);

                    else if (docQueu.TipoDoc.clasedoc == ClasesComprobante.TrasladoEntreBodegas.Codigo
                       || docQueu.TipoDoc.clasedoc == ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo)
                        pd = new ProcessTransferWarehouse(UoW, DelegateCreateUoW, docQueu, procesodoc, parameterTask, NotifyProgress);

                    else
                        pd = new ProcessDocument(UoW, DelegateCreateUoW, docQueu,
                                                               procesodoc, parameterTask);

                    // An exception from the processor, or later from the log handling, the save or
                    // the commit, sends the run to the failure path.
                    await pd.Process();
                    // 1 marks success on both the document and the process; both values are saved
                    // together with the processor's changes.
                    documento.estadoproceso = 1;
                    procesodoc.estado = 1;
                    // A resultado that is not valid JSON for this list makes deserialization
                    // throw, which also sends the run to the failure path.
                    List<LogTareaPrograma> logTareas = null;

                    //Leer el log actual e insertar la traza del proceso actual
                    if(!string.IsNullOrEmpty(procesodoc.resultado))
                        logTareas = JsonConvert.DeserializeObject<List<LogTareaPrograma>>(procesodoc.resultado);
                    else 
                        logTareas = new List<LogTareaPrograma>();

                    // The entry time is local machine time, unlike the context clock used for
                    // workflow timestamps.
                    var logTarea = new LogTareaPrograma() { fechahora = DateTime.Now, 
                           Log = this.TaskSchedListen.Log, usuario = DC.CurrentUser,
                           pc = OSUtil.GetComputerName() };
                    logTareas.Add(logTarea);

                    // For POS invoices, the item row count stored in the database is appended to
                    // the log; it is read inside the open transaction, before the save.
                    if (docQueu.TipoDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo)
                    {
                        var storeNumItarts = DC.ExecuteDbCommandScalar<int>("SELECT COUNT(*) FROM itart where documentID=@p0", docQueu.documentoID);
                        if (logTarea.Log == null) logTarea.Log = string.Empty;
                        logTarea.Log += $", AfterBulkSave (documento.id: {docQueu.documentoID}, Store.N°Itarts: {storeNumItarts}) ";
                    }

                    procesodoc.resultado = JsonConvert.SerializeObject(logTareas);
                    // Save and commit come last, so the success states, the log and the
                    // processor's changes commit together; operationIsCorrect is set only after
                    // the commit.
                    await DC.SaveChangesAsync();
                    trans.Commit();
                    operationIsCorrect = true;
                }
                catch (Exception ex)
                {
                    // The messages of the whole inner-exception chain are joined with spaces; for
                    // example, A wrapping B wrapping C gives "A B C".
                    string msgFull = ex.Message;
                    while (ex.InnerException != null)
                    {
                        msgFull += " " + ex.InnerException.Message;
                        ex = ex.InnerException;
                    }
                    string msgError = $"{msgFull}";
                    Trace.TraceError($"{msgError}");                                              

                    // 3 marks failure; these values are written by raw SQL after the rollback.
                    documento.estadoproceso = 3;
                    procesodoc.estado = 3;

                    // On failure, resultado holds a single new entry; earlier history is not
                    // carried over.
                    var listLogTareaPrograma = new List<LogTareaPrograma>() { 
                      new LogTareaPrograma() { fechahora = DateTime.Now, 
                         Log = this.TaskSchedListen.Log, usuario = DC.CurrentUser,
                         pc = OSUtil.GetComputerName() }
                    };
                    
                    procesodoc.resultado = JsonConvert.SerializeObject(listLogTareaPrograma);
                    // This is copied to the caller's ProcesoResult so the caller also sees the
                    // failure log.
                    proceResult.resultado = procesodoc.resultado;
                    
                    trans.Rollback();

                    // Modified entries are detached and all remaining entries are marked
                    // unchanged, so this shared context will not save the rolled-back work again,
                    // for example in the bulk save below.
                    DC.ChangeTracker.Entries().Where(w => w.State == EntityState.Modified).ToList().ForEach(e =>
                    {
                        e.State = EntityState.Detached;
                    });
                    DC.ChangeTracker.AcceptAllChanges();
                }

                if (!operationIsCorrect)
                {                    
                    // Status and log are written by ID without a version check, so they take
                    // effect even though the earlier claim updates were rolled back.
                    await DC.Database.ExecuteSqlRawAsync("UPDATE dbo.proceso SET estado={1}, resultado={2} WHERE id={0}",
                                                        procesodoc.id, procesodoc.estado, procesodoc.resultado);
                    await DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estadoproceso={1} WHERE documento.id={0}",
                                                        docQueu.documentoID, documento.estadoproceso);
                    var fecha = UoW.DC.GetDateTime();
                    // A transaction log row records the failed run with the task name and the
                    // listener's log text.
                    var logtransac = new logtransac()
                    {
                        usuario = UoW.DC.CurrentUser,
                        fechaoper = fecha,
                        tipooper = ERP.Constants.TipoOperacionLog.Proceso.Codigo,
                        tipo = documento.tipo,
                        numero = documento.numero,
                        fechadoc = documento.fecha,
                        observa = $"Proceso id: {procesodoc.id}, tarea: {proceResult.tarea} {this.TaskSchedListen.Log}",
                        logpcname = ERP.Core.OSUtil.GetComputerName()
                    };

                    UoW.LogTransacRepo.Add(logtransac);
                    await UoW.BulkSaveChangesAsync(false);
                }
            }

            // Returns the process with state 1 on success or 3 on failure.
            return procesodoc;
        }
    }

}
