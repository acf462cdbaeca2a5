/*
 * Loads scheduled process records, turns each record's JSON parameters into a configuration
 * object, and runs them ordered by parent id, each in its own unit of work created from the
 * delegate. A remission task with no target document first gets one cloned from its origin
 * document. Price-generation tasks are claimed and run inside a transaction, and document tasks
 * are handed to ProcessTaskManagerExecute. The price branch and CreateRemission claim a task by
 * setting its estado to -1 only if its versionfila still matches, so a task changed elsewhere is
 * skipped. ProcessPendingTasks relies on the task list and trace listener that LoadTasksSchedulers
 * sets up.
 */
using Fennetix.Common.Data.Core.Repositories;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Documents.Clone;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Entities.Results.Document;
using ERP.Entities.Results.WMS;
using ERP.Sales;
using ERP.Sales.WMS;
using Pritetra.WelneDor.Pedidos;
using Pritetra.WelneDor.Precios;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using Fennetix.Common.Data.Core.Repositories;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// Keeps one context and unit of work for loading the queue, while each executed task uses a
    /// separate one; the server time and stopwatch captured per run let
    /// GetNewServerDateWithElapsedTime return increasing timestamps.
    /// </summary>
    public class ProcessTaskManager
    {
        /// <summary>
        /// Set together by InitializeUoW; OC is always the context of UOW.
        /// </summary>
        ERPContext OC;
        UnitOfWorkEF UOW;
        Func<UnitOfWorkEF> DelegateCreateUoW;
        /// <summary>
        /// Filled by LoadTasksSchedulers and updated in place with each task's new state and result
        /// as ProcessPendingTasks runs.
        /// </summary>
        public List<ProcesoResult> tareasprogramadasResults;
        /// <summary>
        /// Replaced on each load; its Log is cleared before each task so it holds only that task's
        /// trace.
        /// </summary>
        LogTaskListener TaskSchedListen;
        private Stopwatch Watch { get; set; }
        /// <summary>
        /// Server time read once at the start of ProcessPendingTasks; Watch measures the time
        /// elapsed since then.
        /// </summary>
        DateTime FechaServidor;
        ERP.Core.SpecialCompanySettings SpecialSettings;
        /// <summary>
        /// Passed through to ProcessTaskManagerExecute for document tasks; may be null.
        /// </summary>
        public Action<string> NotifyProgress;

        /// <summary>
        /// Leaves UOW and OC unset; LoadTasksSchedulers creates them from the delegate on its first
        /// call.
        /// </summary>
        public ProcessTaskManager(Func<UnitOfWorkEF> delegateCreateUoW, Action<string> notifyProgress = null)
        {
            this.DelegateCreateUoW = delegateCreateUoW;
            this.NotifyProgress = notifyProgress;
        }

        public ProcessTaskManager(UnitOfWorkEF UoW, Func<UnitOfWorkEF> delegateCreateUoW, Action<string> notifyProgress = null) : this(delegateCreateUoW, notifyProgress)
        {
            this.InitializeUoW(UoW);
        }

        private void InitializeUoW(UnitOfWorkEF UoW)
        {
            this.UOW = UoW;
            this.OC = UoW.DC;
        }

        /// <summary>
        /// Example: if FechaServidor is 10:00:00.000 and 1,500 ms have passed since
        /// ProcessPendingTasks started, this returns 10:00:01.500. Watch is only set by
        /// ProcessPendingTasks, so calling this earlier throws.
        /// </summary>
        public DateTime GetNewServerDateWithElapsedTime()
        {
            return FechaServidor.AddMilliseconds(this.Watch.Elapsed.TotalMilliseconds);
        }

        public static proceso CreateProcessBussines(DatosExtra configuracion, string usuarioCreador)
        {
            return ERP.Core.DocumentProcessor.DocumentProcessUtil.CreateProcessBussines(configuracion, usuarioCreador);
        }

        /// <summary>
        /// Carga las tareas programadas de los estados que se especifiquen
        /// </summary>
        /// <param name="StateTask">Nulo carga todas las tareas de los estados válidos para procesamiento, si se especifica un estado sólo carga el especificado</param>
        /// <param name="procesosIds">Ids de las tareas específicas que se quieren cargar, por defecto no se especifican ids y se entiende todas las tareas sin especificidad</param>
        /// <returns>Número de tareas cargadas</returns>
        public async Task<int> LoadTasksSchedulers(bool executePendingProcess = true, int[] StateTask = null, List<int> procesosIds = null)
        {
            // A new listener is added on every call and the previous one is removed from
            // Trace.Listeners.
            if (TaskSchedListen != null)
                Trace.Listeners.Remove(TaskSchedListen);
            // Trace.Listeners is process-wide, so the previous listener is removed to keep
            // repeated loads from writing into old listeners; AutoFlush flushes listeners after
            // every write.
            TaskSchedListen = new LogTaskListener();
            Trace.AutoFlush = true;
            Trace.Listeners.Add(TaskSchedListen);

            if (this.UOW == null)
            {
                this.InitializeUoW(this.DelegateCreateUoW());
            }

            this.tareasprogramadasResults = await UOW.ProcesoRepo.GetQueueTasksSchedulerResults(StateTask);

            foreach (var t in this.tareasprogramadasResults)
            {
                // Each task's parametros JSON is deserialized and cast to DatosExtra; tipo and the
                // display text tarea come from its TipoId, and a document configuration appends
                // its type and number, such as the TipoId name followed by " 5-0000000034".
                var config = (DatosExtra)DatosExtraHelper.GetObjectFromJson(t.parametros);
                t.tipo = (int)config.TipoId;
                t.tarea = config.TipoId.ToString();
                if (config is ConfiguracionProcesoDocumentoBase configProcDoc)
                {
                    t.tarea += " " + configProcDoc?.TipoDocID + "-" + configProcDoc?.NumeroDoc;
                    t.ConfigProcesoDocumento = configProcDoc;
                }
                // estadonom is the enum name of the numeric state, or null when the number matches
                // no EstadoProcesoSistema member.
                t.estadonom = Enum.GetName(typeof(ERP.Constants.EstadoProcesoSistema), t.estado);
            }

            // Filtering happens after every loaded task has been enriched, and the returned count
            // is that of the filtered list.
            if (procesosIds != null)
                this.tareasprogramadasResults = this.tareasprogramadasResults.Where(t => procesosIds.Contains(t.id)).ToList();

            if (executePendingProcess)
                await this.ProcessPendingTasks();

            return this.tareasprogramadasResults.Count;
        }

        /// <summary>
        /// Tareas programadas,
        /// </summary>
        public async Task<proceso> ProcessPendingTasks(ProcesoResult tareaResult = null)
        {
            // OC and UOW are set by the constructor that takes a unit of work or by
            // LoadTasksSchedulers; the task list and the listener are only set by the latter.
            if (this.OC == null)
            {
                throw new ArgumentNullException("OC", "No se inicializó el OC para este objeto");
            }
            if (this.UOW == null)
            {
                throw new ArgumentNullException("UOW", "No se inicializó el UOW para este objeto");
            }

            // The server time is read once per run; GetNewServerDateWithElapsedTime adds the
            // stopwatch's elapsed time to it.
            this.FechaServidor = this.OC.GetDateTimeWithElapsedTime(-1);
            this.Watch = Stopwatch.StartNew();
            this.SpecialSettings = new ERP.Core.SpecialCompanySettings(this.UOW, null);
            // With a tareaResult, only that exact object (reference equality) is processed;
            // otherwise every loaded task runs, ordered by idpadre, with parentless tasks (null)
            // first.
            foreach (var tarea in tareasprogramadasResults.Where(t => t == tareaResult || tareaResult == null).OrderBy(t => t.idpadre))
            {
                // Each task gets its own unit of work, disposed at the end of the iteration, with
                // a 600-second command timeout.
                using (var UoWex = this.DelegateCreateUoW())
                {
                    UoWex.DC.Database.SetCommandTimeout(600);
                    proceso procesoEjecutado = null;
                    // Clears the shared listener so the gathered trace belongs to this task only.
                    TaskSchedListen.Log = null;
                    var taskParam = DatosExtraHelper.GetObjectFromJson(tarea.parametros);
                    var tipoTarea = (TipoConfiguracionProceso)((DatosExtra)taskParam).TipoId;

                    if (taskParam is ConfiguracionProcesoRemision configProcesoRemision)
                    {
                        // A remission task with DocumentoID 0 has no document yet, so one is
                        // cloned from DocumentoOrigenID, which must then be present.
                        if (configProcesoRemision.DocumentoID == 0)
                        {
                            if (configProcesoRemision.DocumentoOrigenID == null)
                            {
                                throw new ArgumentNullException("DocumentoOrigenID", "No se especificó el documento origen a partir del cual crear la remisión");
                            }
                            documento docOrigen = await UoWex.DocumentoRepo.GetWithDetailsAsync(configProcesoRemision.DocumentoOrigenID.Value, false, false, false, false, false, false, false, false, false, false, true, false, false, false);
                            ClonedDocumentElement clonedElements = DocumentCloneHelper.GetClonedDocument(docOrigen, UoWex, true, true, true, false, false, true, false, true);
                            UoWex.DocumentoRepo.Add(clonedElements.DocClonado);
                            clonedElements.DocClonado.tipo = configProcesoRemision.TipoDocID;
                            clonedElements.DocClonado.estadoproceso = 0;
                            tipodoc tipDocRemi = UoWex.TipoDocRepo.GetById(clonedElements.DocClonado.tipo);
                            // The counter is incremented in SQL and the entity reloaded to read
                            // the new value; the number used is the value before the increment,
                            // padded to ten digits, so a consec of 35 after the update gives
                            // "0000000034".
                            await UoWex.DC.Database.ExecuteSqlRawAsync("UPDATE tipodoc SET consec += 1 WHERE codigo={0}", tipDocRemi.codigo);
                            await UoWex.DC.Entry(tipDocRemi).ReloadAsync();
                            var numeroDoc = (tipDocRemi.consec - 1).ToString().PadLeft(10, '0');
                            clonedElements.DocClonado.numero = numeroDoc;

                            //Se incluyen los itart
                            foreach (var it in clonedElements.ItartsClonados)
                            {
                                clonedElements.DocClonado.itarts.Add(it);
                                // Each cloned item is linked through itartrID to the item it was
                                // cloned from.
                                it.itartrID = it.originalID;
                            }

                            //Se agregan los pagos
                            foreach (var it in clonedElements.ItfpagosClonados)
                            {
                                clonedElements.DocClonado.itfpagos.Add(it);
                            }

                            //Se agregan los flujodocs
                            foreach (var it in clonedElements.FlujodocsClonados)
                            {
                                clonedElements.DocClonado.flujodocs.Add(it);
                            }

                            // Saving assigns the new document's id, which is written into the task
                            // parameters as DocumentoID so the document branch below processes the
                            // new remission.
                            await UoWex.SaveAsync();
                            ((ConfiguracionProcesoDocumentoBase)taskParam).DocumentoID = clonedElements.DocClonado.id;
                        }
                    }

                    if (taskParam is ConfiguracionProcesoGeneracionPreciosPorConfirmar)
                    {
                        var config = (ConfiguracionProcesoGeneracionPreciosPorConfirmar)taskParam;
                        using (IDbContextTransaction trans = UoWex.DC.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
                        {
                            // The lock must be obtained inside the transaction before the task is
                            // claimed; failing to get it throws and stops the whole run.
                            if (!await UoWex.DC.GetLockIndicatorAsync(true))
                                throw new ApplicationException("No se pudo obtener un bloqueo exclusivo para realizar el procesamiento del documento.");

                            // Optimistic claim: the row changes to estado -1 only if versionfila
                            // still matches the loaded value. If 0 rows are affected, the task
                            // changed since loading, so it is rolled back and skipped, or returned
                            // as is when a single task was requested.
                            int res = await UoWex.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.proceso SET estado=-1 WHERE id={0} AND versionfila={1}", tarea.id, tarea.versionfila);
                            procesoEjecutado = await UoWex.ProcesoRepo.GetByIdAsync(tarea.id);
                            if (res == 0)
                            {
                                trans.Rollback();
                                if (tareaResult != null)
                                    return procesoEjecutado;
                                continue;
                            }

                            // Only a task with a parent runs here, and only once that parent has
                            // estado 1; otherwise the reason is stored in resultado.
                            if (procesoEjecutado.idpadre != null)
                            {
                                var procPadreNoFinalizado = UoWex.ProcesoRepo.GetQuery().Any(t => t.id == procesoEjecutado.idpadre && t.estado != 1);
                                if (procPadreNoFinalizado)
                                {
                                    procesoEjecutado.resultado = "Este proceso tiene un proceso padre que aún no se ha ejecutado correctamente";
                                }
                                else
                                {
                                    // estado 4 marks the task while prices are created and 1 once
                                    // they finish; an exception is rethrown wrapped, and the
                                    // transaction is then left uncommitted.
                                    procesoEjecutado.estado = 4;
                                    try
                                    {
                                        await UtilPrecios.CrearPreciosPendientesParaConfirmar(UoWex, config.DocumentoID);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new InvalidOperationException("Error creando precios pendientes por confirmar", ex);
                                    }

                                    procesoEjecutado.estado = 1;
                                }
                            }

                            // The task's state is saved and committed in the same transaction that
                            // claimed it.
                            await UoWex.SaveAsync();
                            UoWex.DC.Database.CommitTransaction();
                        }
                        // The loaded entry is updated in place so callers see the new state, its
                        // name and the result.
                        tarea.estadonuevo = procesoEjecutado.estado;
                        tarea.estadonom = Enum.GetName(typeof(ERP.Constants.EstadoProcesoSistema), procesoEjecutado.estado);
                        tarea.resultadonuevo = procesoEjecutado.resultado;

                        if (tareaResult != null)
                            return procesoEjecutado;
                    }

                    if (taskParam is ConfiguracionProcesoDocumentoBase config2)
                    {
                        // A document not found in the queue leaves the task untouched and moves on
                        // to the next one.
                        var docQueu = (await UoWex.DocumentoRepo.GetQueueDocuments(config2.DocumentoID)).SingleOrDefault();
                        if (docQueu == null)
                        {
                            continue;
                        }
                        //Se procesa el documento
                        var manExec = new ProcessTaskManagerExecute(UoWex, this.DelegateCreateUoW, TaskSchedListen, NotifyProgress);
                        // The executor shares this task's unit of work, the listener and the
                        // progress callback.
                        procesoEjecutado = await manExec.ProcessDocument(tarea, docQueu, config2);

                        tarea.estadonuevo = procesoEjecutado.estado;
                        tarea.estadonom = Enum.GetName(typeof(ERP.Constants.EstadoProcesoSistema), procesoEjecutado.estado);
                        tarea.resultadonuevo = procesoEjecutado.resultado;

                        if (tareaResult != null)
                            return procesoEjecutado;
                    }
                }
            }
            // Reached when running all tasks, or when the requested task returned from none of the
            // branches above.
            return null;
        }

        /// <summary>
        /// Uses the manager's own OC and UOW rather than a per-task unit of work, and claims the
        /// task with the same versionfila update as ProcessPendingTasks. It creates nothing: it
        /// only looks up a remission linked to the queued document through docrela1ID.
        /// </summary>
        public async Task<proceso> CreateRemission(ProcesoResult tareaResult, QueueDocument docQueu, ConfiguracionProcesoRemision parameterTask)
        {
            proceso tareaprogra;
            documento docdocu, docRemis;
            using (IDbContextTransaction trans = OC.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                int res = await OC.Database.ExecuteSqlRawAsync("UPDATE dbo.proceso SET estado=-1 WHERE id={0} AND versionfila={1}", tareaResult.id, tareaResult.versionfila);
                tareaprogra = await UOW.ProcesoRepo.GetByIdAsync(tareaResult.id);
                if (tareaprogra != null)  //Si no existe, por que se eliminó el movimiento de avance de proceso
                {
                    // Reloading refreshes the tracked entity with the -1 state written by the raw
                    // SQL.
                    await OC.Entry(tareaprogra).ReloadAsync();
                }

                // When the claim matched no row, the transaction is rolled back and the task is
                // returned unchanged.
                if (res == 0)
                {
                    trans.Rollback();
                    return tareaprogra;
                }

                //Traer los datos necesario para crear la remisión: Obtener el documento por ID
                docdocu = await UOW.DocumentoRepo.GetByIdAsync(docQueu.documentoID);
                // The loaded document is attached to the queue entry so the caller can use it.
                docQueu.documento = docdocu;

                docRemis = OC.documento.Where(d => d.tipodoc.clasedoc == ERP.Constants.ClasesComprobante.Remision.Codigo && d.docrela1ID == docdocu.id).FirstOrDefault();
                if (docRemis != null)
                {
                    var numeroDoc = docRemis.numimpre;
                }

                //Actualizar proceso: se marcan la remisión (si ya existe) y la tarea como terminadas
                if (docRemis != null)
                    docRemis.estadoproceso = 1;
                tareaprogra.estado = 1;
                await OC.SaveChangesAsync();
                trans.Commit();
            }
            return tareaprogra;
        }

    }

    /// <summary>
    /// Collects trace output into Log: Write calls are dropped, and each WriteLine adds a line
    /// break before the message, so Log starts with a line break. When Log has been set to null, +=
    /// treats it as empty.
    /// </summary>
    public class LogTaskListener : TraceListener
    {
        public override void Write(string message)
        {
        }

        public override void WriteLine(string message)
        {
            this.Log += "\r\n" + message;
        }

        public string Log { get; set; } = string.Empty;
    }

    /// <summary>
    /// Plain data holder for a log entry: a date-time, usuario, pc and the Log text.
    /// </summary>
    public class LogTareaPrograma
    {
        public DateTime fechahora { get; set; }
        public string usuario { get; set; }
        public string pc { get; set; }
        public string Log { get; set; } = string.Empty;
    }
}
