/*
 * Drives a document audit screen: it loads the documents matching an audit filter, attaches the
 * result of any scheduled task tied to each document, lets the caller narrow the list by document
 * class, and then processes the selected rows one by one. Documents in an initial, waiting or
 * error state are run through their scheduled tasks; the others are registered in inventory and
 * posted in accounting inside their own unit of work and transaction. IsDirty ties the steps
 * together: a load clears it and a run sets it, so each run needs a fresh load. Cancel only raises
 * a flag that the run reads between documents.
 */
using Fennetix.Common.Core;
using ERP.Constants;
using ERP.Core;
using ERP.Core.DatosExtra;
using ERP.Core.Extensions;
using ERP.DAL.Core;
using ERP.DAL.Core.DTO;
using ERP.DAL.Entities.Sales;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Maestros.Persistence;
using ERP.Maestros.Persistence.Queries;
using ERP.Procesos.Cargos;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static ERP.Procesos.Impuestos.ProcesoDescuentosVentasAntiguo;


namespace Pritetra.WelneDor.ViewModels
{
    public class DocumentManagerProcessViewModel : BindableUI
    {
        public ObservableCollection<ERP.Entities.Results.DocumentoProcesoResult> DocumentsPendingsProcessResults { get; set; }
        public bool IsCanceled { get; set; }
        public bool IsDirty { get; set; }
        public bool IsBusy;
        private String _progressDescription;
        public String ProgressDescription
        {
            get { return _progressDescription; }
            set { _progressDescription = value; OnPropertyChanged("ProgressDescription"); }
        }
        public TipoFiltroAuditoriaDocumento TipoAuditoria { get; set; }
        /// <summary>
        /// Maps the audit filter to the title shown to the user; any value not listed gives an
        /// empty string.
        /// </summary>
        public String TituloOperacion
        {
            get
            {
                switch (TipoAuditoria)
                {
                    case TipoFiltroAuditoriaDocumento.DocumentosSinContabilizacion: return "Documentos sin contabilización";
                    case TipoFiltroAuditoriaDocumento.DocumentosSinProcesar: return "Documentos sin procesar";
                    case TipoFiltroAuditoriaDocumento.DocumentosDebitoCreditoDesigual: return "Documentos con contabilización desigual";
                    case TipoFiltroAuditoriaDocumento.DocumentosSinRegistrarInventario: return "Documentos sin registro de inventario";
                    case TipoFiltroAuditoriaDocumento.DocumentosRecosteados: return "Documentos recosteados pendientes de recontabilización";
                    case TipoFiltroAuditoriaDocumento.DocumentosReprocesar: return "Documentos para re-procesar por diferencias entre contabilidad e inventarios";
                    default: return String.Empty;
                }
            }
        }
        public List<int> DocsAFiltraIds { get; set; }
        public List<ERP.Entities.Results.DocumentoContabInventarioDifResult> DocsAProcesarIds { get; set; }
        private ERP.DAL.Core.ERPContext DC;
        private ERP.DAL.Repositories.UnitOfWorkEF UoWDAL;
        private Func<ERP.DAL.Repositories.UnitOfWorkEF> CreateUoW;
        /// <summary>
        /// Sales-side document class codes; RegisterAll uses them to choose cost-of-sales posting
        /// over full posting.
        /// </summary>
        object[] clasDocCostVent;
        private ProcessTaskManager ProcessTaskMgr;
        public DocumentManagerProcessViewModel(ERP.DAL.Repositories.UnitOfWorkEF uoWDAL, Func<ERP.DAL.Repositories.UnitOfWorkEF> delegateCreateUoW, Action<String> notityProgress = null)
        {
            clasDocCostVent = new string[] { ClasesComprobante.FacturaDeVenta.Codigo, ClasesComprobante.NotaDebitoVenta.Codigo, ClasesComprobante.FacturaPOS.Codigo, ClasesComprobante.DevolucionesEnVenta.Codigo, ClasesComprobante.DevolucionEnVentaPOS.Codigo };

            UoWDAL = uoWDAL;
            DC = uoWDAL.DC;
            CreateUoW = delegateCreateUoW;
            DocumentsPendingsProcessResults = new ObservableCollection<ERP.Entities.Results.DocumentoProcesoResult>();
            // The callback is wrapped so a null notityProgress is allowed; messages are then
            // dropped.
            ProcessTaskMgr = new ProcessTaskManager(uoWDAL, delegateCreateUoW, (String message) =>
            {
                notityProgress?.Invoke(message);
            });
        }
        public async Task LoadAllDocumentsResults(Action loadCompleted)
        {
            IsBusy = true;

            List<ERP.Entities.Results.DocumentoProcesoResult> listDocsProcessResult;
            // An empty list is sent as null, the same as no list.
            if (DocsAProcesarIds != null && DocsAProcesarIds.Count > 0)
            {
                listDocsProcessResult = await UoWDAL.DocumentoRepo.GetDocumentsProcessResults(TipoAuditoria, DocsAFiltraIds, DocsAProcesarIds);
            }
            else
            {
                listDocsProcessResult = await UoWDAL.DocumentoRepo.GetDocumentsProcessResults(TipoAuditoria, DocsAFiltraIds, null);
            }
            DocumentsPendingsProcessResults.Clear();

            foreach (var docProcRes in listDocsProcessResult)
            {
                DocumentsPendingsProcessResults.Add(docProcRes);
            }
            // Clearing the flag here is what allows RegisterAll to run; each run sets it again.
            IsDirty = false;
            OnPropertyChanged("DocumentsPendingsProcessResults");

            // Scheduled task results are reloaded on every load, and RegisterAll reuses these same
            // results without reloading them.
            await ProcessTaskMgr.LoadTasksSchedulers();
            // Keeps only task results whose configuration is a ConfiguracionProcesoDocumentoBase,
            // cast so their DocumentoID can be matched to the rows.
            var procesosConfigDocumentoResults = ProcessTaskMgr.tareasprogramadasResults
                .Where(procRes => procRes.ConfigProcesoDocumento is ConfiguracionProcesoDocumentoBase)
                .Select(procRes => new { procRes = procRes, ConfigProcesoDocumento = (ERP.Core.DatosExtra.ConfiguracionProcesoDocumentoBase)procRes.ConfigProcesoDocumento }).ToList();

            foreach (var docProcRes in DocumentsPendingsProcessResults)
            {
                // When several tasks point at the same document, the row keeps the last one's
                // result.
                foreach (var proceConfigDocResult in procesosConfigDocumentoResults.Where(t => t.ConfigProcesoDocumento.DocumentoID == docProcRes.DocumentoID))
                {
                    ProgressDescription = "Cargando info..";
                    docProcRes.ResultadoProceso = proceConfigDocResult.procRes.resultado;
                }

            }

            IsBusy = false;
            loadCompleted(); //Se llama al método enviado por referencia, para continuar con el proceso
        }
        /// <summary>
        /// Keeps only rows whose Clasedoc is in clasesdocs, so an empty array empties the list.
        /// Looping over a copy avoids changing the collection while enumerating it, which would
        /// throw.
        /// </summary>
        public void FilterDocuments(String[] clasesdocs)
        {
            foreach (var docRes in DocumentsPendingsProcessResults.ToList())
            {
                if (!clasesdocs.Contains(docRes.Clasedoc))
                    DocumentsPendingsProcessResults.Remove(docRes);
            }
        }

        public async Task RegisterAll(Action<int, int> progress)
        {
            IsBusy = true;
            // A second run without reloading is refused; IsDirty is set just below and only
            // LoadAllDocumentsResults clears it.
            if (IsDirty)
                throw new ERP.Core.Exceptions.ValidationException("Debe volver a consultar la información para continuar");
            IsCanceled = false;
            IsDirty = true;

            // Counted once before the loop, so percentages use the selection as it was at the
            // start.
            int TotalCount = DocumentsPendingsProcessResults.Where(t => t.Seleccionado).Count();
            int rowNumber = 0;
            int percentProgressInteger = 0;

            bool permisoPeriodoCerrado = false;
            // The closed-period permission is read once for the user or the user's role; any of
            // create, edit or delete rights lets closed-period documents through. Only the first
            // matching permission row is checked.
            var permisoPeriodoCerradoOperacion = DC.permiso.Where(p => p.operacionID == "GestionarDocsPeriodoCerrado" && (p.usuarioID == DC.CurrentUserId || p.usuarioID == DC.CurrentUserRoleId)).FirstOrDefault();
            if (permisoPeriodoCerradoOperacion != null && (permisoPeriodoCerradoOperacion.crear || permisoPeriodoCerradoOperacion.editar || permisoPeriodoCerradoOperacion.eliminar))
            {
                permisoPeriodoCerrado = true;
            }


            var procesosConfigDocumentoResults = ProcessTaskMgr.tareasprogramadasResults
                        .Where(procRes => procRes.ConfigProcesoDocumento is ConfiguracionProcesoDocumentoBase)
                        .Select(procRes => new { procRes = procRes, ConfigProcesoDocumento = (ERP.Core.DatosExtra.ConfiguracionProcesoDocumentoBase)procRes.ConfigProcesoDocumento }).ToList();

            foreach (var docProc in DocumentsPendingsProcessResults.Where(t => t.Seleccionado).ToList())
            {
                ProgressDescription = "";
                // Cancellation is seen only here, so the current document always finishes; the
                // next row reached is marked Cancelado and left unprocessed.
                if (IsCanceled)
                {
                    docProc.MensajeEstado = "Cancelado";
                    OnPropertyChanged("DocumentsPendingsProcessResults");
                    break;
                }
                rowNumber++;
                // Example: the 3rd of 8 selected rows gives 37.5, floored to 37. The count
                // advances even for rows skipped below.
                decimal percentProgress = Convert.ToDecimal((((double)rowNumber / (double)TotalCount) * 100d));
                percentProgressInteger = Convert.ToInt32(Math.Floor(percentProgress));

                try
                {

                    docProc.MensajeEstado = "Procesando..";

                    // A skipped row keeps its message and, like the other continue paths below,
                    // reports no progress and is not marked Completado.
                    if (docProc.PeriodoCerrado && !permisoPeriodoCerrado)
                    {
                        docProc.MensajeEstado = "Periodo cerrado";
                        continue;
                    }

                    // Rows in these three states are only run through their matching scheduled
                    // tasks; a row with no matching task is left as it was and, unless already in
                    // ERROR, is still marked Completado.
                    if (new ERP.Constants.EstadoProcesoSistema[] { EstadoProcesoSistema.INICIAL, EstadoProcesoSistema.ENESPERA, EstadoProcesoSistema.ERROR }.Contains(docProc.EstadoProceso))
                    {
                        //Se procesan las tareas programadas en el documento; en ese proceso ya se hacen la contabilización y el cálculo de costo
                        foreach (var proceConfigDocResult in procesosConfigDocumentoResults.Where(t => t.ConfigProcesoDocumento.DocumentoID == docProc.DocumentoID))
                        {
                            ProgressDescription = "Procesando documento..";
                            await ProcessTaskMgr.ProcessPendingTasks(proceConfigDocResult.procRes);
                            // The row takes the task's new state and result; if several tasks
                            // match, the last one decides.
                            docProc.EstadoProceso = (EstadoProcesoSistema)proceConfigDocResult.procRes.estadonuevo;
                            docProc.ResultadoProceso = proceConfigDocResult.procRes.resultado;
                            if (docProc.EstadoProceso == EstadoProcesoSistema.ERROR)
                            {
                                docProc.MensajeEstado = "Error";
                            }
                        }
                    }
                    else
                    {
                        // Each document gets a fresh unit of work and transaction, so a failure
                        // rolls back only this document; disposing an uncommitted transaction
                        // undoes it.
                        using (var UoWex = CreateUoW())
                        {
                            using (var trans = UoWex.DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                            {
                                bool existelock = await UoWex.DC.GetLockIndicatorAsync(true);
                                if (!existelock)
                                {
                                    trans.Rollback();
                                    continue; //Ignora el proceso del documento para no hacer procesos que deberían estar corriendo en segundo plano
                                }
                                // Writes the row's current state back while matching both id and
                                // versionfila, so it hits zero rows if the document changed since
                                // it was loaded, and that document is skipped. The {0}, {1}, {2}
                                // placeholders are sent as parameters by ExecuteSqlRawAsync, not
                                // pasted into the text.
                                int cantUpdates = await UoWex.DC.Database.ExecuteSqlRawAsync("UPDATE dbo.documento SET estadoproceso={2} WHERE documento.id={0} AND documento.versionfila={1}", docProc.DocumentoID, docProc.versionfila, docProc.EstadoProceso);
                                if (cantUpdates == 0)
                                {
                                    trans.Rollback();
                                    continue; //Ignora el proceso del documento para no hacer procesos que deberían estar corriendo en segundo plano
                                }

                                //Se valida si el documento no ha sido inventariado para registrarlo
                                if (!docProc.Inventariado)
                                {
                                    ProgressDescription = "Registrando inventario..";
                                    // Runs inside this transaction, so the inventory records roll
                                    // back if a later step throws before the commit.
                                    await UoWex.DC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventCrearItinvent] @p0", docProc.DocumentoID);
                                    docProc.Inventariado = true;
                                }
                                // Posting runs when the document is not posted, not costed, has
                                // Balanceado equal to 0, or is of the Nomina class whatever its
                                // flags.
                                if (!docProc.Imputado || docProc.Costeado == false || docProc.Balanceado == 0 || docProc.Clasedoc == ERP.Constants.ClasesComprobante.Nomina.Codigo)
                                {
                                    ProgressDescription = "Contabilizando...";
                                    // A sales-side document that is already posted but not costed
                                    // gets only the cost-of-sales posting; an unposted
                                    // FacturaDeVenta, for example, takes the full Imputar path
                                    // instead.
                                    if (clasDocCostVent.Contains(docProc.Clasedoc) && docProc.Imputado && docProc.Costeado == false)
                                    {
                                        // Task.Run moves the synchronous posting off the calling
                                        // thread; it is still given UoWex, the unit of work that
                                        // holds this transaction.
                                        await Task.Run(() => ImputarCostoVenta(docProc.DocumentoID, contabUtil.TipoImpuCosteoEnum.InventarioMasCostoVentas, UoWex));
                                    }
                                    else
                                    {
                                        await Task.Run(() => Imputar(docProc.DocumentoID, docProc.Clasedoc, docProc.Inventariado, UoWex));
                                    }

                                }
                                trans.Commit();
                            }
                        }
                    }
                    if (docProc.EstadoProceso != EstadoProcesoSistema.ERROR)
                    {
                        docProc.MensajeEstado = "Completado";
                    }
                    OnPropertyChanged("DocumentsPendingsProcessResults");
                    ProgressDescription = $"Registrado el {percentProgressInteger}%.";
                    progress(rowNumber, percentProgressInteger);
                }
                catch (Exception ex)
                {
                    // An exception marks only this row and is stored on it; the loop goes on with
                    // the next document, and no progress is reported for this one.
                    docProc.MensajeEstado = "Error";
                    docProc.ProcessException = ex;
                }
            }
            if (!IsCanceled)
                ProgressDescription = $"Proceso completado 100%";
            else
                ProgressDescription = $"Proceso cancelado en el {percentProgressInteger}%";
            // The final callback with 0 and 100 marks the end of the run, whether it finished or
            // was cancelled.
            progress(0, 100);
        }
        public void Cancel()
        {
            IsCanceled = true;
        }

        /// <summary>
        /// Thin wrappers so the static posting routines can run inside Task.Run with the
        /// per-document unit of work.
        /// </summary>
        private void Imputar(int documentoID, String clasedoc, bool inventariado, ERP.DAL.Repositories.UnitOfWorkEF UoW)
        {
            contabUtil.Imputar(documentoID, clasedoc, inventariado, null, UoWex: UoW);
        }
        private void ImputarCostoVenta(int documentoID, contabUtil.TipoImpuCosteoEnum tipoimpucosteo, UnitOfWorkEF UoW)
        {
            contabUtil.ImputarInventarioEnVentas(documentoID, null, UoWex: UoW, tipocosteo: tipoimpucosteo);
        }
    }
}
