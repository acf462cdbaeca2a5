/*
 * Saves one document and its item lines in a single database transaction, taking a lock first and
 * queuing follow-up process rows for it. The instance holds a unit of work and the document, and
 * every step reads and writes through that unit's context. SaveDocumentAsync sets document flags
 * and then calls PrepareDocumentForProcess to adjust changed item lines before anything is
 * written. For a new document it assigns the next number; for an edit it resets the processing
 * flags. It then saves once, runs the steps that need the saved document, queues process rows,
 * saves again and commits. SaveDocumentBorreme repeats this flow synchronously on a context and
 * document passed as arguments, and CapturarCambiosItart builds itemscambio records from changed
 * item lines.
 */
namespace Pritetra.WelneDor
{
    using ERP.Constants;
    using ERP.Core;
    using ERP.Core.DatosExtra;
    using ERP.DAL.Core;
    using ERP.DAL.Repositories;
    using ERP.EB;
    using ERP.Entities;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.ChangeTracking;
    using Microsoft.EntityFrameworkCore.Storage;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Each instance is bound to the unit of work and the document given to the constructor, and it
    /// saves only that document.
    /// </summary>
    public class DocSaveManager : IDocSaveManager
    {
        private UnitOfWorkEF UoW { get; set; }

        /// <summary>
        /// All change tracking, raw SQL and bulk saves go through this one context, so they all
        /// share the same transaction.
        /// </summary>
        private ERPContext DC => this.UoW.DC;

        private documento Documento { get; set; }

        /// <summary>
        /// Stores both arguments as given, without checking them; neither may be null when a save
        /// is called, because every step reads through them.
        /// </summary>
        public DocSaveManager(UnitOfWorkEF UoW, documento documento)
        {
            this.UoW = UoW;
            this.Documento = documento;
        }

        /// <summary>
        /// Runs after the header flags are set and before the first save, so its changes to item
        /// lines are written with the document. Quantity edits are checked for every modified itart
        /// the context tracks, not just this document's lines. The new-line reset applies only to
        /// Documento.itarts.
        /// </summary>
        private void PrepareDocumentForProcess()
        {
            tipodoc TipDoc = this.Documento.tipodoc;
            // Document classes whose quantity edits mark the line for reprocessing but keep its
            // cruzado and separado values.
            string[] strArray1 = new string[6]
            {
        ClasesComprobante.Compras.Codigo,
        ClasesComprobante.DevolucionesEnVenta.Codigo,
        ClasesComprobante.TrasladoEntreBodegas.Codigo,
        ClasesComprobante.NotaDeInventarios.Codigo,
        ClasesComprobante.NotaDeInventariosRecosteable.Codigo,
        ClasesComprobante.SalidaDeInventarios.Codigo
            };
            // Document classes whose quantity edits also clear cruzado and separado on the changed
            // line.
            string[] strArray2 = new string[4]
            {
        ClasesComprobante.Pedido.Codigo,
        ClasesComprobante.FacturaDeVenta.Codigo,
        ClasesComprobante.NotaDebitoVenta.Codigo,
        ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo
            };
            // Union removes duplicates; the result is used only as a membership test for the
            // document's class.
            List<string> list1 = strArray2.Union<string>(strArray1).ToList<string>();
            if (list1.Contains<string>(TipDoc.clasedoc))
            {
                // Reads entries from the whole change tracker, so modified item lines of any other
                // document loaded in this context are included too.
                List<itart> list2 = this.DC.ChangeTracker.Entries<itart>().Where<EntityEntry<itart>>(t => t.State == EntityState.Modified).Select<EntityEntry<itart>, itart>(t => t.Entity).ToList<itart>();
                if (list2.Any<itart>())
                {
                    foreach (itart entity in list2)
                    {
                        PropertyValues originalValues = this.DC.Entry<itart>(entity).OriginalValues;
                        // Values are compared against the originals the tracker holds. Example:
                        // original cantidad 5, original estadoproceso 1, current cantidad 3 gives
                        // cantidadCambiada true, so the line gets estadoproceso 2 and
                        // cantidadoriginal 5. A line whose original estadoproceso is 0 or 2 is
                        // left as it is.
                        decimal num = Convert.ToDecimal(originalValues["cantidad"]);
                        short estadoProceso = Convert.ToInt16(originalValues["estadoproceso"]);
                        bool cantidadCambiada = num != entity.cantidad;
                        if (estadoProceso == 1 && cantidadCambiada)
                        {
                            entity.estadoproceso = 2;
                            entity.cantidadoriginal = num;
                            if (((IEnumerable<string>)strArray2).Contains<string>(TipDoc.clasedoc))
                            {
                                entity.cruzado = null;
                                entity.separado = null;
                            }
                        }
                    }
                }
            }
            // Only lines being inserted with estado 0 get estado 1 and estadoproceso 0. Lines
            // already stored with estado 0 are not touched.
            foreach (itart itart in this.Documento.itarts)
            {
                if (itart.estado == 0 && this.DC.Entry<itart>(itart).State == EntityState.Added)
                {
                    itart.estadoproceso = 0;
                    itart.estado = 1;
                }
            }
        }

        /// <summary>
        /// Returns true when both saves and the commit succeed; every failure is thrown instead, so
        /// false is never returned. If the caller passes a procesos list, the method changes it: it
        /// can remove an item, append one, and rewrite each item's parametros. If the caller passes
        /// logtranAdded, no new log row is created here.
        /// </summary>
        public async Task<bool> SaveDocumentAsync(
          bool EsNuevoDoc,
          TipoConsecNuevoDoc TipoConsec = TipoConsecNuevoDoc.ConsecAutomatico,
          bool ValidarExistLock = true,
          bool NoVerificarCaja = false,
          List<proceso> procesos = null,
          ConfiguracionComandoSQL taskCommandParameter = null,
          bool creadoDesdeCajaPosIndependiente = false,
          logtransac logtranAdded = null,
          bool eliminarContratosNomina = false)
        {
            // Loads the tipodoc navigation when it is missing, because class, numbering,
            // electronic and costing decisions below all read it.
            if (!this.DC.Entry<documento>(this.Documento).Reference<tipodoc>((Expression<Func<documento, tipodoc>>)(t => t.tipodoc)).IsLoaded)
                await this.DC.Entry<documento>(this.Documento).Reference<tipodoc>((Expression<Func<documento, tipodoc>>)(t => t.tipodoc)).LoadAsync(new CancellationToken());
            tipodoc tipDoc = this.Documento.tipodoc;
            // The value of this company setting is passed to the lock call below, which decides
            // how the lock is taken.
            bool lockIndicator = new SpecialCompanySettings((Fennetix.Common.Data.Core.Repositories.IUnitOfWork)this.UoW).DesactivadaConcurrenciaCRUDDocumentos.Value;
            bool isPrivateTransaction = false;
            // Joins the caller's transaction when one is open. Only a transaction begun here is
            // committed or rolled back by this method; a caller's transaction is left for the
            // caller to finish.
            IDbContextTransaction Transac = this.DC.Database.CurrentTransaction;
            try
            {
                if (Transac == null)
                {
                    isPrivateTransaction = true;
                    Transac = this.DC.Database.BeginTransaction(IsolationLevel.ReadCommitted);
                }
                // If the lock is not obtained, control reaches the throw after this block, and the
                // catch rolls back and logs it.
                if (await this.DC.GetLockIndicatorAsync(lockIndicator))
                {
                    // The non-short-circuit & evaluates both operands. The flag is true only for a
                    // document already at estadoproceso 1 that the caller says came from an
                    // independent POS cash station. Such a document keeps its estadoproceso, skips
                    // automatic costing marks and process queuing, and gets spInventCrearItinvent
                    // after the first save.
                    bool documentoYaProcesadoDesdeCajaPosIndependiente = this.Documento.estadoproceso == 1 & creadoDesdeCajaPosIndependiente;
                    bool? nullable;
                    if (EsNuevoDoc)
                    {
                        if (!documentoYaProcesadoDesdeCajaPosIndependiente)
                            this.Documento.estadoproceso = 0;
                        // A new document still in estado 0 is moved to Activo through the workflow
                        // helper before it is saved.
                        if (this.Documento.estado == 0)
                            WorkFlowHelper.ChangeStatusDocument(this.DC, this.Documento, EstadoDocumento.Activo, this.DC.CurrentUser, (string)null, new DateTime?());
                        nullable = tipDoc.eselectronica;
                        // For electronic document types, estadofe is set to 40 unless it is
                        // already 2. An itestadofe history row is then added with the server time
                        // and that state.
                        if (nullable.GetValueOrDefault(false) && this.Documento.estadofe != 2)
                        {
                            this.Documento.estadofe = 40;
                            itestadofe entity = new itestadofe()
                            {
                                documento = this.Documento,
                                fechahora = this.DC.GetDateTime(),
                                estadofe = this.Documento.estadofe
                            };
                            this.DC.itestadofe.Add(entity);
                        }
                    }
                    // Must run after the new-document flags above and before numbering and the
                    // first save, so that the item changes are written together with the header.
                    this.PrepareDocumentForProcess();
                    if (EsNuevoDoc)
                    {
                        // && binds tighter than ||, so the test is (ConsecAutomatico and the type
                        // is not manual) or ConsecFueManual. A manual type under ConsecAutomatico
                        // keeps the number it already has.
                        if (TipoConsec == TipoConsecNuevoDoc.ConsecAutomatico && !tipDoc.consecman || TipoConsec == TipoConsecNuevoDoc.ConsecFueManual)
                        {
                            // The counter is incremented in the database and then reloaded,
                            // instead of computing a number in memory. Because the update runs
                            // inside the transaction, a rollback undoes it. Example: consec 41
                            // becomes 42 after the update and reload, so numero becomes
                            // "0000000041".
                            await this.DC.Database.ExecuteSqlRawAsync("UPDATE tipodoc SET consec += 1 WHERE codigo={0}", tipDoc.codigo);
                            await this.DC.Entry<tipodoc>(tipDoc).ReloadAsync(new CancellationToken());
                            decimal consec = tipDoc.consec;
                            this.Documento.numero = (consec - 1).ToString().PadLeft(10, '0');
                        }
                    }
                    else
                    {
                        // On an edit, the document is marked as not reprocessed and not
                        // inventoried. For opening-balance documents its automatic imputation is
                        // also removed, so those steps can be rebuilt.
                        await contabUtil.MarcarDocumentoComoNoReprocesadoAsync(this.DC, this.Documento.id);
                        contabUtil.MarcarDocComoNoInventariado(this.DC, this.Documento.id);
                        if (tipDoc.clasedoc == ClasesComprobante.SaldosIniciales.Codigo)
                            contabUtil.EliminarImputacionAuto(this.DC, this.Documento.id);
                        EntityEntry<documento> documentoEntry = this.DC.Entry<documento>(this.Documento);
                        // Replaces the tracked original values with the values now in the
                        // database. Change detection then compares against stored data rather than
                        // what was loaded earlier; the current values are still the ones written.
                        documentoEntry.OriginalValues.SetValues(await documentoEntry.GetDatabaseValuesAsync(new CancellationToken()));
                        this.Documento.estadoproceso = 2;
                        this.Documento.inventariado = false;
                        // Loads every pending process (estado 0) and removes those whose JSON
                        // configuration targets this document. The process queued later then takes
                        // their place instead of running beside them.
                        foreach (proceso entity in await Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions.ToListAsync<proceso>(Queryable.Where<proceso>(this.DC.proceso, (Expression<Func<proceso, bool>>)(p => p.estado == 0)), new CancellationToken()))
                        {
                            if (!string.IsNullOrEmpty(entity.parametros))
                            {
                                object objectFromJson = DatosExtraHelper.GetObjectFromJson(entity.parametros);
                                if (objectFromJson != null && objectFromJson is ConfiguracionProcesoDocumentoBase && ((ConfiguracionProcesoDocumentoBase)objectFromJson).DocumentoID == this.Documento.id)
                                    this.DC.proceso.Remove(entity);
                            }
                        }
                    }
                    if (this.Documento.anulado)
                        this.Documento.estadohistorico = null;
                    // Document classes that are not contabilizable or not inventariable are marked
                    // as already imputed or inventoried, so later processing skips them.
                    if (!ClasesComprobante.Coleccion[tipDoc.clasedoc].Contabilizable)
                        this.Documento.imputado = true;
                    if (!ClasesComprobante.Coleccion[tipDoc.clasedoc].Inventariable)
                        this.Documento.inventariado = true;
                    // A document linked to itself has that link cleared before the first save and
                    // set back from Documento.id after it.
                    bool afectamismo = object.ReferenceEquals(this.Documento.docrela1, this.Documento);
                    if (afectamismo)
                    {
                        this.Documento.docrela1ID = null;
                        this.Documento.docrela1 = null;
                    }
                    if (tipDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                        this.Documento.fechaestado = this.Documento.fecha;
                    // A null costeoauto counts as enabled. Lines with tipoit 0 get costerror 100
                    // so that automatic costing picks them up.
                    if (!documentoYaProcesadoDesdeCajaPosIndependiente && ClasesComprobante.Coleccion[tipDoc.clasedoc].InventCosteableAutomatico)
                    {
                        nullable = tipDoc.costeoauto;
                        if (nullable.GetValueOrDefault(true))
                        {
                            foreach (itart itart in this.Documento.itarts)
                            {
                                if (itart.tipoit == 0)
                                    itart.costerror = 100;
                            }
                        }
                    }
                    // The server time is read once. Each process row created or touched below gets
                    // this time plus 1 ms more than the previous one, so their fechahora values
                    // rise in the order they are handled.
                    DateTime fechaservidor = this.DC.GetDateTime();
                    // The log row is built only when the cash check is not disabled, the context
                    // is not a local POS, and the caller did not supply one. A supplied log is
                    // neither added nor changed here.
                    if (!NoVerificarCaja && !this.DC.IsLocalPOS && logtranAdded == null)
                    {
                        logtranAdded = new logtransac()
                        {
                            usuario = this.DC.CurrentUser,
                            fechaoper = fechaservidor,
                            tipooper = TipoOperacionLog.Creacion.Codigo,
                            tipo = this.Documento.tipo,
                            numero = this.Documento.numero,
                            fechadoc = this.Documento.fecha,
                            logpcname = OSUtil.GetComputerName(),
                            observa = this.DC.CurrentAppVersion != null ? "versión: " + this.DC.CurrentAppVersion : null
                        };
                        // For POS invoices the line count is appended to observa; if observa is
                        // null, the concatenation yields just the appended text.
                        if (tipDoc.clasedoc == ClasesComprobante.FacturaPOS.Codigo)
                            logtranAdded.observa += string.Format(", N°Itarts: {0}", this.Documento.itarts.Count);
                        this.DC.logtransac.Add(logtranAdded);
                        // Later checks overwrite earlier ones: Creacion, then Modificacion, then
                        // Anulacion, and a non-null revisado wins last. Example: an edited, voided
                        // document with revisado false is logged as NoRevisado.
                        if (!EsNuevoDoc)
                            logtranAdded.tipooper = TipoOperacionLog.Modificacion.Codigo;
                        if (this.Documento.anulado)
                            logtranAdded.tipooper = TipoOperacionLog.Anulacion.Codigo;
                        nullable = this.Documento.revisado;
                        if (nullable.HasValue)
                        {
                            nullable = this.Documento.revisado;
                            if (nullable.Value)
                                logtranAdded.tipooper = TipoOperacionLog.Revisado.Codigo;
                            else
                                logtranAdded.tipooper = TipoOperacionLog.NoRevisado.Codigo;
                        }
                    }
                    // The caller's SQL runs here only when flagged to run before the save. Each
                    // listed parameter index is overwritten with Documento.id as it stands at this
                    // point.
                    if (taskCommandParameter != null && !string.IsNullOrEmpty(taskCommandParameter.SentenciaSQL))
                    {
                        try
                        {
                            if (taskCommandParameter.SentenciaSQLEjecutarAntesDeGuardar)
                            {
                                if (taskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID != null)
                                {
                                    foreach (int index in taskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID)
                                        taskCommandParameter.SentenciaSQLParametros[index] = this.Documento.id;
                                }
                                // With no parameter array the overload without parameters is used,
                                // so the SQL text is sent unchanged.
                                int num = taskCommandParameter.SentenciaSQLParametros == null ? await this.DC.Database.ExecuteSqlRawAsync(taskCommandParameter.SentenciaSQL, CancellationToken.None) : await this.DC.Database.ExecuteSqlRawAsync(taskCommandParameter.SentenciaSQL, taskCommandParameter.SentenciaSQLParametros);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The wrapped exception carries the SQL text and is caught by the
                            // outer handler, which rolls back the private transaction.
                            throw new ApplicationException("Error ejecutando sentencia SQL " + taskCommandParameter.SentenciaSQL, ex);
                        }
                    }
                    // The first save writes the header, item lines, logs, state history and
                    // removed processes. Steps below use Documento.id after this save.
                    await this.UoW.BulkSaveChangesAsync(false);
                    if (documentoYaProcesadoDesdeCajaPosIndependiente && ClasesComprobante.Coleccion[tipDoc.clasedoc].Inventariable)
                    {
                        // A POS document that was already processed has its inventory rows created
                        // by the stored procedure from its id. It is then reloaded so the entity
                        // reflects what the procedure changed.
                        await this.UoW.DC.Database.ExecuteSqlRawAsync("EXEC [spInventCrearItinvent] @p0", this.Documento.id);
                        await this.UoW.DC.Entry<documento>(this.Documento).ReloadAsync(new CancellationToken());
                    }
                    // The same caller SQL runs here instead when it is not flagged for
                    // before-save, so a document id parameter refers to the saved document.
                    if (taskCommandParameter != null && !string.IsNullOrEmpty(taskCommandParameter.SentenciaSQL))
                    {
                        try
                        {
                            if (!taskCommandParameter.SentenciaSQLEjecutarAntesDeGuardar)
                            {
                                if (taskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID != null)
                                {
                                    foreach (int index in taskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID)
                                        taskCommandParameter.SentenciaSQLParametros[index] = this.Documento.id;
                                }
                                int num = taskCommandParameter.SentenciaSQLParametros == null ? await this.DC.Database.ExecuteSqlRawAsync(taskCommandParameter.SentenciaSQL, CancellationToken.None) : await this.DC.Database.ExecuteSqlRawAsync(taskCommandParameter.SentenciaSQL, taskCommandParameter.SentenciaSQLParametros);
                            }
                        }
                        catch (Exception ex)
                        {
                            throw new ApplicationException("Error ejecutando sentencia SQL " + taskCommandParameter.SentenciaSQL, ex);
                        }
                    }
                    // No processes are queued on a local POS, or for a document already processed
                    // at an independent cash station.
                    if (!this.DC.IsLocalPOS && !documentoYaProcesadoDesdeCajaPosIndependiente)
                    {
                        proceso ProcesoParaDocumentoActual = null;
                        proceso ProcesoParaCrearRemision = null;
                        if (procesos == null)
                        {
                            procesos = new List<proceso>();
                        }
                        else
                        {
                            // Loops over a copy because a remision item can be removed from
                            // procesos inside the loop.
                            foreach (proceso item in procesos.ToList())
                            {
                                object objectFromJson = DatosExtraHelper.GetObjectFromJson(item.parametros);
                                if (objectFromJson != null)
                                {
                                    if (objectFromJson is ConfiguracionProcesoDocumentoBase)
                                    {
                                        ConfiguracionProcesoDocumentoBase objProcesoDocumento = (ConfiguracionProcesoDocumentoBase)objectFromJson;
                                        // A configuration for this document, or one with no
                                        // document yet (DocumentoID at most 0) that is not a
                                        // remision, becomes this document's process. An unset one
                                        // is filled with id, type, number and ValidarExistLock.
                                        // One pointing to another document marks that document as
                                        // not reprocessed. If several match, the last one wins.
                                        if (objProcesoDocumento.DocumentoID == this.Documento.id)
                                        {
                                            ProcesoParaDocumentoActual = item;
                                        }
                                        else if (objProcesoDocumento.DocumentoID <= 0 && !(objectFromJson is ConfiguracionProcesoRemision))
                                        {
                                            ProcesoParaDocumentoActual = item;
                                            objProcesoDocumento.DocumentoID = this.Documento.id;
                                            objProcesoDocumento.TipoDocID = this.Documento.tipo;
                                            objProcesoDocumento.NumeroDoc = this.Documento.numero;
                                            objProcesoDocumento.ValidarExistenciaInventario = ValidarExistLock;
                                        }
                                        else if (objProcesoDocumento.DocumentoID > 0)
                                            await contabUtil.MarcarDocumentoComoNoReprocesadoAsync(this.DC, objProcesoDocumento.DocumentoID);
                                        // Any remision configuration is held apart and taken out
                                        // of the list, so it is not timestamped with the others.
                                        // If several exist, the last one is kept.
                                        if (objectFromJson is ConfiguracionProcesoRemision)
                                        {
                                            ProcesoParaCrearRemision = item;
                                            procesos.Remove(item);
                                        }
                                    }
                                    if (objectFromJson is ConfiguracionProcesoGeneracionPreciosPorConfirmar)
                                        ((ConfiguracionProcesoGeneracionPreciosPorConfirmar)objectFromJson).DocumentoID = this.Documento.id;
                                    // Serializes the changed object back into parametros, so edits
                                    // to the deserialized configuration are what gets stored.
                                    item.parametros = JsonConvert.SerializeObject(objectFromJson);
                                }
                            }
                        }
                        // When no supplied process belongs to this document, a new control process
                        // is built for it. It becomes a child of the first listed process, if any,
                        // and is appended to the caller's list.
                        if (ProcesoParaDocumentoActual == null)
                        {
                            ConfiguracionProcesoDocumentoBase procesoIndividualCtrlDoc = new ConfiguracionProcesoDocumentoBase()
                            {
                                TipoDocID = this.Documento.tipo,
                                NumeroDoc = this.Documento.numero,
                                DocumentoID = this.Documento.id
                            };
                            procesoIndividualCtrlDoc.ValidarExistenciaInventario = ValidarExistLock;
                            fechaservidor = fechaservidor.AddSeconds(0.001);
                            ProcesoParaDocumentoActual = ProcessTaskManager.CreateProcessBussines(procesoIndividualCtrlDoc, this.DC.CurrentUser);
                            ProcesoParaDocumentoActual.fechahora = fechaservidor;
                            if (procesos.Any<proceso>())
                                ProcesoParaDocumentoActual.proceso_idpadre = procesos.First<proceso>();
                            this.DC.proceso.Add(ProcesoParaDocumentoActual);
                            procesos.Add(ProcesoParaDocumentoActual);
                        }
                        // Every listed process not already Added is attached as Added, so it is
                        // inserted on the next save. Each gets the next timestamp. Example: with
                        // list [a, b] and server time t, the new process gets t+1ms, then a gets
                        // t+2ms, b t+3ms and the new process t+4ms.
                        foreach (proceso entity in procesos)
                        {
                            if (this.DC.Entry<proceso>(entity).State != EntityState.Added)
                                this.DC.proceso.Add(entity);
                            fechaservidor = fechaservidor.AddSeconds(0.001);
                            entity.fechahora = fechaservidor;
                        }
                        // The remision process is queued only when the document type has
                        // remifactu. It then gets the document as origin, a timestamp after all
                        // the others, the current user, and this document's process as parent.
                        if (tipDoc.remifactu && ProcesoParaCrearRemision != null)
                        {
                            ConfiguracionProcesoRemision confProcesoRemision = (ConfiguracionProcesoRemision)DatosExtraHelper.GetObjectFromJson(ProcesoParaCrearRemision.parametros);
                            confProcesoRemision.DocumentoOrigenID = this.Documento.id;
                            fechaservidor = fechaservidor.AddSeconds(0.001);
                            ProcesoParaCrearRemision.fechahora = fechaservidor;
                            ProcesoParaCrearRemision.usuario = this.DC.CurrentUser;
                            ProcesoParaCrearRemision.parametros = JsonConvert.SerializeObject(confProcesoRemision);
                            ProcesoParaCrearRemision.proceso_idpadre = ProcesoParaDocumentoActual;
                            this.DC.proceso.Add(ProcesoParaCrearRemision);
                        }
                    }
                    // Restores the self link cleared before the first save, now that the saved
                    // document's id is used.
                    if (afectamismo)
                        this.Documento.docrela1ID = this.Documento.id;
                    // The second save writes the queued processes and the restored self link in
                    // the same transaction.
                    await this.UoW.BulkSaveChangesAsync(false);
                    // Commits and disposes only a transaction begun here; a caller's transaction
                    // is left open for the caller.
                    if (isPrivateTransaction)
                    {
                        Transac.Commit();
                        Transac.Dispose();
                    }
                    return true;
                }
                // Thrown inside the try, so the catch below also rolls back and logs this case.
                throw new ApplicationException("No se pudo obtener un bloqueo exclusivo para realizar la transacción");
            }
            catch (Exception ex)
            {
                // Only a transaction begun here is rolled back. The throw at the end rethrows the
                // original exception with its stack trace, even though the loop below reassigns
                // ex.
                if (isPrivateTransaction)
                    Transac?.Rollback();
                string message = string.Empty;
                // The Windows event log exists only on Windows; elsewhere the failure is only rethrown.
                if (OperatingSystem.IsWindows())
                using (EventLog eventLog = new EventLog("Application"))
                {
                    eventLog.Source = "Application";
                    message = ex.Message;
                    // Walks the chain of inner exceptions and appends each message, so the log
                    // entry shows the root cause.
                    for (; ex.InnerException != null; ex = ex.InnerException)
                        message = message + " " + ex.InnerException.Message;
                    eventLog.WriteEntry("PRITELOR: Error guardando el documento: " + message, EventLogEntryType.Error);
                }
                throw;
            }
        }

        /// <summary>
        /// Synchronous variant of SaveDocumentAsync that uses the context and document passed as
        /// arguments. It always begins its own transaction, cannot join a caller's, and has no
        /// catch or event-log step. The using block disposes the transaction, so an exception
        /// before Commit rolls it back.
        /// </summary>
        [Obsolete]
        public bool SaveDocumentBorreme(
          ERPContext DC,
          documento Documento,
          bool EsNuevoDoc,
          TipoConsecNuevoDoc TipoConsec = TipoConsecNuevoDoc.ConsecAutomatico,
          bool ValidarExistLock = true,
          bool NoVerificarCaja = false,
          List<proceso> procesos = null,
          ConfiguracionComandoSQL TaskCommandParameter = null,
          bool crearProcesoDesdeCajaDesconectada = false)
        {
            if (!DC.Entry<documento>(Documento).Reference<tipodoc>((Expression<Func<documento, tipodoc>>)(t => t.tipodoc)).IsLoaded)
                DC.Entry<documento>(Documento).Reference<tipodoc>((Expression<Func<documento, tipodoc>>)(t => t.tipodoc)).Load();
            tipodoc tipDoc = Documento.tipodoc;
            // Creates a unit of work over the given context; both bulk saves and the settings read
            // go through it.
            UnitOfWorkEF unitOfWork = ERPApplication.Current.CreateNewUnitOfwork(DC);
            bool lockIndicator1 = new SpecialCompanySettings((Fennetix.Common.Data.Core.Repositories.IUnitOfWork)unitOfWork).DesactivadaConcurrenciaCRUDDocumentos.Value;
            using (IDbContextTransaction DbContextTransaction = DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // A lock failure throws inside the using block, so the transaction is disposed
                // without being committed.
                if (!DC.GetLockIndicator(lockIndicator1))
                    throw new ApplicationException("No se pudo obtener un bloqueo exclusivo para realizar la transacción");
                if (EsNuevoDoc)
                {
                    // Unlike the async path, every new document is reset to estadoproceso 0, with
                    // no exception for POS documents.
                    Documento.estadoproceso = 0;
                    if (Documento.estado == 0)
                        WorkFlowHelper.ChangeStatusDocument(DC, Documento, EstadoDocumento.Activo, DC.CurrentUser, (string)null, new DateTime?());
                    bool? nullable = tipDoc.eselectronica;
                    // Every electronic document type gets estadofe 40 and a history row; the
                    // current estadofe is not checked first.
                    if (nullable.GetValueOrDefault(false))
                    {
                        Documento.estadofe = 40;
                        itestadofe entity = new itestadofe()
                        {
                            documento = Documento,
                            fechahora = DC.GetDateTime(),
                            estadofe = Documento.estadofe
                        };
                        DC.itestadofe.Add(entity);
                    }
                }
                PrepareDocumentForProcess();
                if (EsNuevoDoc)
                {
                    // Same precedence as the async path: (ConsecAutomatico and not manual) or
                    // ConsecFueManual.
                    if (TipoConsec == TipoConsecNuevoDoc.ConsecAutomatico && !tipDoc.consecman || TipoConsec == TipoConsecNuevoDoc.ConsecFueManual)
                    {
                        // The counter update and reload run inside this transaction, so a rollback
                        // undoes the increment. The number is the counter minus one, padded to ten
                        // digits.
                        DC.Database.ExecuteSqlRaw("UPDATE tipodoc SET consec += 1 WHERE codigo={0}", tipDoc.codigo);
                        DC.Entry<tipodoc>(tipDoc).Reload();
                        decimal consec = tipDoc.consec;
                        Documento.numero = (consec - 1).ToString().PadLeft(10, '0');
                    }
                }
                else
                {
                    contabUtil.MarcarDocumentoComoNoReprocesado(DC, Documento.id);
                    contabUtil.MarcarDocComoNoInventariado(DC, Documento.id);
                    EntityEntry<documento> documentoEntry = DC.Entry<documento>(Documento);
                    // Resets the tracked originals to the database values before the edit is
                    // saved, as in the async path.
                    documentoEntry.OriginalValues.SetValues(documentoEntry.GetDatabaseValues());
                    Documento.estadoproceso = 2;
                    Documento.inventariado = false;
                    foreach (proceso entity in Queryable.Where<proceso>(DC.proceso, (Expression<Func<proceso, bool>>)(p => p.estado == 0)).ToList<proceso>())
                    {
                        if (!string.IsNullOrEmpty(entity.parametros))
                        {
                            object objectFromJson = DatosExtraHelper.GetObjectFromJson(entity.parametros);
                            if (objectFromJson != null && objectFromJson is ConfiguracionProcesoDocumentoBase && ((ConfiguracionProcesoDocumentoBase)objectFromJson).DocumentoID == Documento.id)
                                DC.proceso.Remove(entity);
                        }
                    }
                }
                if (Documento.anulado)
                    Documento.estadohistorico = null;
                if (!ClasesComprobante.Coleccion[tipDoc.clasedoc].Contabilizable)
                    Documento.imputado = true;
                if (!ClasesComprobante.Coleccion[tipDoc.clasedoc].Inventariable)
                    Documento.inventariado = true;
                bool afectamismo = object.ReferenceEquals(Documento.docrela1, Documento);
                // Only the foreign key is cleared here; the docrela1 navigation itself is kept.
                if (afectamismo)
                    Documento.docrela1ID = null;
                // Costing marks are set for every automatically costed class; there is no
                // POS-document exception here.
                if (ClasesComprobante.Coleccion[tipDoc.clasedoc].InventCosteableAutomatico)
                {
                    bool? nullable = tipDoc.costeoauto;
                    if (nullable.GetValueOrDefault(true))
                    {
                        foreach (itart itart in Documento.itarts)
                        {
                            if (itart.tipoit == 0)
                                itart.costerror = 100;
                        }
                    }
                }
                DateTime fechaservidor = DC.GetDateTime();
                // The log is skipped on an independent cash station, read from the application,
                // not the context. The user comes from the application as well.
                if (!NoVerificarCaja && !ERPApplication.Current.EsCajaIndependiente)
                {
                    logtransac entity = new logtransac()
                    {
                        usuario = ERPApplication.Current.CurrentUser,
                        fechaoper = fechaservidor,
                        tipooper = TipoOperacionLog.Creacion.Codigo,
                        tipo = Documento.tipo,
                        numero = Documento.numero,
                        fechadoc = Documento.fecha,
                        logpcname = OSUtil.GetComputerName(),
                        observa = DC.CurrentAppVersion != null ? "versión: " + DC.CurrentAppVersion : null
                    };
                    DC.logtransac.Add(entity);
                    if (!EsNuevoDoc)
                        entity.tipooper = TipoOperacionLog.Modificacion.Codigo;
                    if (Documento.anulado)
                        entity.tipooper = TipoOperacionLog.Anulacion.Codigo;
                    bool? nullable = Documento.revisado;
                    if (nullable.HasValue)
                    {
                        nullable = Documento.revisado;
                        if (nullable.Value)
                            entity.tipooper = TipoOperacionLog.Revisado.Codigo;
                        else
                            entity.tipooper = TipoOperacionLog.NoRevisado.Codigo;
                    }
                }
                if (TaskCommandParameter != null && !string.IsNullOrEmpty(TaskCommandParameter.SentenciaSQL))
                {
                    try
                    {
                        if (TaskCommandParameter.SentenciaSQLEjecutarAntesDeGuardar)
                        {
                            if (TaskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID != null)
                            {
                                foreach (int index in TaskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID)
                                    TaskCommandParameter.SentenciaSQLParametros[index] = Documento.id;
                            }
                            // Always uses the overload that takes parameters, passing
                            // SentenciaSQLParametros as it is.
                            int num = DC.Database.ExecuteSqlRaw(TaskCommandParameter.SentenciaSQL, TaskCommandParameter.SentenciaSQLParametros);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error ejecutando sentencia SQL " + TaskCommandParameter.SentenciaSQL, ex);
                    }
                }
                unitOfWork.BulkSaveChanges(false);
                if (TaskCommandParameter != null && !string.IsNullOrEmpty(TaskCommandParameter.SentenciaSQL))
                {
                    try
                    {
                        if (!TaskCommandParameter.SentenciaSQLEjecutarAntesDeGuardar)
                        {
                            if (TaskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID != null)
                            {
                                foreach (int index in TaskCommandParameter.SentenciaSQLActualizarParametrosSQLConDocumentoID)
                                    TaskCommandParameter.SentenciaSQLParametros[index] = Documento.id;
                            }
                            int num = DC.Database.ExecuteSqlRaw(TaskCommandParameter.SentenciaSQL, TaskCommandParameter.SentenciaSQLParametros);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Error ejecutando sentencia SQL " + TaskCommandParameter.SentenciaSQL, ex);
                    }
                }
                // Processes are queued unless running on an independent cash station;
                // crearProcesoDesdeCajaDesconectada forces them anyway.
                if (!ERPApplication.Current.EsCajaIndependiente || crearProcesoDesdeCajaDesconectada)
                {
                    proceso toInsertion = null;
                    proceso procesoCrearHermes = null;
                    if (procesos == null)
                    {
                        procesos = new List<proceso>();
                    }
                    else
                    {
                        // Nothing is removed from procesos here, so the list is looped over
                        // directly.
                        foreach (proceso item in procesos)
                        {
                            object objectFromJson = DatosExtraHelper.GetObjectFromJson(item.parametros);
                            if (objectFromJson != null)
                            {
                                if (objectFromJson is ConfiguracionProcesoDocumentoBase)
                                {
                                    ConfiguracionProcesoDocumentoBase documentoBase = (ConfiguracionProcesoDocumentoBase)objectFromJson;
                                    if (documentoBase.DocumentoID == Documento.id)
                                    {
                                        toInsertion = item;
                                    }
                                    else if (documentoBase.DocumentoID <= 0)
                                    {
                                        toInsertion = item;
                                        documentoBase.DocumentoID = Documento.id;
                                        documentoBase.TipoDocID = Documento.tipo;
                                        documentoBase.NumeroDoc = Documento.numero;
                                        documentoBase.ValidarExistenciaInventario = ValidarExistLock;
                                    }
                                    else if (documentoBase.DocumentoID > 0)
                                        contabUtil.MarcarDocumentoComoNoReprocesado(DC, documentoBase.DocumentoID);
                                    // A remision process is picked only when
                                    // CrearDesdeFacturaVenta is set. It stays in procesos, so the
                                    // loop below timestamps it once before the remision step sets
                                    // a later time.
                                    if (objectFromJson is ConfiguracionProcesoRemision)
                                    {
                                        if (((ConfiguracionProcesoRemision)objectFromJson).CrearDesdeFacturaVenta)
                                            procesoCrearHermes = item;
                                    }
                                }
                                item.parametros = JsonConvert.SerializeObject(objectFromJson);
                            }
                        }
                    }
                    if (toInsertion == null)
                    {
                        ConfiguracionProcesoDocumentoBase procesoIndividualCtrlDoc = new ConfiguracionProcesoDocumentoBase();
                        procesoIndividualCtrlDoc.TipoDocID = Documento.tipo;
                        procesoIndividualCtrlDoc.NumeroDoc = Documento.numero;
                        procesoIndividualCtrlDoc.DocumentoID = Documento.id;
                        procesoIndividualCtrlDoc.ValidarExistenciaInventario = ValidarExistLock;
                        fechaservidor = fechaservidor.AddSeconds(0.001);
                        toInsertion = ProcessTaskManager.CreateProcessBussines(procesoIndividualCtrlDoc, DC.CurrentUser);
                        toInsertion.fechahora = fechaservidor;
                        // The new control process becomes a child of the first listed process, if
                        // any, and is appended to the caller's list.
                        if (procesos.Any<proceso>())
                            toInsertion.proceso_idpadre = procesos.First<proceso>();
                        DC.proceso.Add(toInsertion);
                        procesos.Add(toInsertion);
                    }
                    // Each process not already Added is attached as Added and given the next 1 ms
                    // timestamp, in list order.
                    foreach (proceso entity in procesos)
                    {
                        if (DC.Entry<proceso>(entity).State != EntityState.Added)
                            DC.proceso.Add(entity);
                        fechaservidor = fechaservidor.AddSeconds(0.001);
                        entity.fechahora = fechaservidor;
                    }
                    // Only when the type has remifactu is the remision process linked to this
                    // document's process and appended to procesos again.
                    if (tipDoc.remifactu && procesoCrearHermes != null)
                    {
                        ConfiguracionProcesoRemision confProcesoRemision = (ConfiguracionProcesoRemision)DatosExtraHelper.GetObjectFromJson(procesoCrearHermes.parametros);
                        confProcesoRemision.DocumentoOrigenID = Documento.id;
                        fechaservidor = fechaservidor.AddSeconds(0.001);
                        procesoCrearHermes.fechahora = fechaservidor;
                        procesoCrearHermes.parametros = JsonConvert.SerializeObject(confProcesoRemision);
                        procesoCrearHermes.proceso_idpadre = toInsertion;
                        DC.proceso.Add(procesoCrearHermes);
                        procesos.Add(procesoCrearHermes);
                    }
                }
                // Restores the self link from Documento.id after the first save.
                if (afectamismo)
                    Documento.docrela1ID = Documento.id;
                // The second save and the commit run in this order, so processes and the self link
                // are stored or rolled back together with the document.
                unitOfWork.BulkSaveChanges(false);
                DbContextTransaction.Commit();
                return true;
            }
        }

        /// <summary>
        /// Records itemscambio rows for changed or deleted item lines of orders, sales invoices,
        /// sales debit notes and transfer requests. It runs only when the document itself is
        /// modified, or its estadofludoc is null or EjecutaAprobacion.
        /// </summary>
        private void CapturarCambiosItart()
        {
            tipodoc tipDoc = this.Documento.tipodoc;
            string[] strArray = new string[4]
            {
        ClasesComprobante.Pedido.Codigo,
        ClasesComprobante.FacturaDeVenta.Codigo,
        ClasesComprobante.NotaDebitoVenta.Codigo,
        ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo
            };
            if (!((IEnumerable<string>)strArray).Contains<string>(tipDoc.clasedoc))
                return;
            EntityState[] entityStateArray = new EntityState[2]
            {
        EntityState.Modified,
        EntityState.Deleted
            };
            if (this.DC.Entry<documento>(this.Documento).State == EntityState.Modified || this.Documento.estadofludoc == EstadosFludoc.EjecutaAprobacion.Codigo || this.Documento.estadofludoc == null)
            {
                // Takes Modified and Deleted item entries from the whole change tracker, not only
                // this document's lines.
                List<itart> list = this.DC.ChangeTracker.Entries<itart>().Where<EntityEntry<itart>>(t => ((IEnumerable<EntityState>)entityStateArray).Contains<EntityState>(t.State)).Select<EntityEntry<itart>, itart>(t => t.Entity).ToList<itart>();
                if (list.Any<itart>())
                {
                    // Pending itemscambio rows not yet saved are removed first, so calling this
                    // again does not duplicate them. A copy is looped over so the removals do not
                    // affect the loop.
                    foreach (itemscambio entity in this.Documento.itemscambios.ToList<itemscambio>())
                    {
                        if (this.DC.Entry<itemscambio>(entity).State == EntityState.Added)
                            this.DC.itemscambio.Remove(entity);
                    }
                    foreach (itart entity in list)
                    {
                        PropertyValues originalValues = this.DC.Entry<itart>(entity).OriginalValues;
                        decimal num = (decimal)originalValues["cantidad"];
                        if (tipDoc.clasedoc == ClasesComprobante.DevolucionesEnVenta.Codigo)
                        {
                            entity.cruzado = null;
                            entity.separado = null;
                        }
                        else
                        {
                            bool? nullable = null;
                            // A missing or non-bool original separado counts as not separated.
                            if (originalValues["separado"] is bool)
                            {
                                nullable = (bool?)originalValues["separado"];
                            }
                            // && binds tighter than ||: a Modified line always produces a record,
                            // and a Deleted line only when it was separated and its quantity
                            // differs from the original.
                            if (nullable.GetValueOrDefault(false) && num != entity.cantidad || this.DC.Entry<itart>(entity).State == EntityState.Modified)
                            {
                                itemscambio itemscambio = new itemscambio();
                                // Article and warehouse come from the original values, so a line
                                // whose article changed is recorded under its previous article.
                                itemscambio.articuloID = (string)originalValues["articuloID"];
                                itemscambio.bodegaID = (string)originalValues["bodegaID"];
                                // Transfer requests record the document's warehouse instead of the
                                // line's.
                                if (tipDoc.clasedoc == ClasesComprobante.SolicitudDeTrasladoDeInventario.Codigo)
                                    itemscambio.bodegaID = this.Documento.bodegaID;
                                // When separation has started, only the difference is recorded.
                                // Example: original 10 and current 4 record 6; otherwise the full
                                // original 10 is recorded.
                                if (this.Documento.estadofludoc == EstadosFludoc.SeparacionIniciada.Codigo)
                                {
                                    decimal? nullable1 = num;
                                    decimal? cantidad1 = entity.cantidad;
                                    decimal? diferencia = nullable1.HasValue & cantidad1.HasValue ? new decimal?(nullable1.GetValueOrDefault() - cantidad1.GetValueOrDefault()) : new decimal?();
                                    itemscambio.cantidad = diferencia.Value;
                                }
                                else
                                    itemscambio.cantidad = num;
                                this.Documento.itemscambios.Add(itemscambio);
                                // Only Deleted lines, and only before separation has started, have
                                // cruzado and separado cleared.
                                if (this.DC.Entry<itart>(entity).State != EntityState.Modified && this.Documento.estadofludoc != EstadosFludoc.SeparacionIniciada.Codigo)
                                {
                                    entity.cruzado = null;
                                    entity.separado = null;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
