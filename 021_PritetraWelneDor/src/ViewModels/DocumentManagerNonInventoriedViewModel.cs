/*
 * Finds documents whose inventory is not yet registered, or whose inventory and accounting totals
 * differ, and registers them through SQL Server stored procedures, either in batches or one
 * document at a time. It also compacts accounting rows in 12-month windows, disables and rebuilds
 * the accounting indexed views around that work, and runs integrity checks that return message
 * lines. DocumentsNonInventoriedResults is the shared working list: the load methods fill it, the
 * register methods walk it and set each row's EstadoOperacion, and compaction skips the document
 * IDs it holds. RegisterBasedOnItcontabIf is set by whichever load ran last and is read by
 * RegisterAllInBatch. Cancel() sets IsCanceled, which only the two register loops check.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Serialization;
using Microsoft.EntityFrameworkCore;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.DAL.UI;
using ERP.Entities.Maestras;
using ERP.Common;
using ERP.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ERP.Entities.Results;
using System.Data;
using Fennetix.Common.Core.Extensions;
using ERP.Entities.Results.Document;
using Fennetix.Common.Core.FormatStrings;

namespace Pritetra.WelneDor.ViewModels
{
    /// <summary>
    /// View model bound by the UI; progress goes out through PropertyChanged on ProgressDescription
    /// and the result collections, and through the callbacks each method receives.
    /// </summary>
    public class DocumentManagerNonInventoriedViewModel: BindableUI
    {
        /// <summary>
        /// Context taken from the unit of work; raw SQL, transactions, the enterprise ID and the
        /// database clock all come from it.
        /// </summary>
        private ERPContext DC;
        private UnitOfWorkEF UoW;
        /// <summary>
        /// Set to true at the start of the long operations and back to false at their normal end.
        /// </summary>
        public bool IsBusy;
        /// <summary>
        /// Cutoff date setting: documents dated on or before it are registered with the Itcontab
        /// variants of the stored procedures.
        /// </summary>
        private CompanySetting<DateTime> RegistrarInventariosConItcontabHasta;
        public ObservableCollection<DocumentoNoInventariadoResult> DocumentsNonInventoriedResults { get; set; }
        public ObservableCollection<DocumentoContabInventarioDifResult> DocumentsWithInventoriedAccountingDifferencesResults { get; set; }
        /// <summary>
        /// False after LoadAllDocumentsResults and true after either reprocess load; when true,
        /// RegisterAllInBatch sends every document flagged Imputado to the Itcontab procedure
        /// whatever its date.
        /// </summary>
        public bool RegisterBasedOnItcontabIf { get; set; }
        /// <summary>
        /// Cleared when each register method starts and set by Cancel(); each register loop checks
        /// it before handling the next row.
        /// </summary>
        public bool IsCanceled { get; set; }
        public bool IsDirty { get; set; }
        public int TotalCountDocumentsNonInventoried { get; set; }
        public int TotalCountDocumentsWithInventoriedAccountingDifferences { get; set; }
        public SpecialCompanySettings SpecialSettings { get; set; }
        /// <summary>
        /// True once the stored compaction record holds an entry for the current enterprise;
        /// LoadAllDocumentsInventoriedForReProcess then returns at once.
        /// </summary>
        public bool AccountingAlreadyCompacted { get; set; }

        public DocumentManagerNonInventoriedViewModel(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
            this.DC = UoW.DC;
            // Reads the inventory settings once to get the cutoff setting object, which later
            // methods read and may save.
            InventoryCompanySettings settings = new InventoryCompanySettings(UoW);
            DocumentsNonInventoriedResults = new ObservableCollection<DocumentoNoInventariadoResult>();
            DocumentsWithInventoriedAccountingDifferencesResults = new ObservableCollection<DocumentoContabInventarioDifResult>();
            RegistrarInventariosConItcontabHasta = settings.RegistrarInventariosConItcontabHasta;
            SpecialSettings = new SpecialCompanySettings(UoW);
            // With an empty setting, ProcesoCompactacionContabilidad stays null and
            // CompactDocumentsAccounting creates it when it records its first run.
            if (!String.IsNullOrEmpty(SpecialSettings.ProcesoCompactacionContabilidad.Value))
            {
                ProcesoCompactacionContabilidad = JsonSerialization.Deserialize<InformationProcessCompactAccounting>(SpecialSettings.ProcesoCompactacionContabilidad.Value);
                // Looks for the tuple whose first item is the current enterprise ID;
                // SingleOrDefault throws InvalidOperationException if more than one stored entry
                // has that ID.
                if (ProcesoCompactacionContabilidad.CompactedAccountingDate.Any() && ProcesoCompactacionContabilidad.CompactedAccountingDate.SingleOrDefault(t => t.Item1 == DC.CurrentTransactionEnterpriseID) != null)
                {
                    this.AccountingAlreadyCompacted = true;
                }
            }

        }

        /// <summary>
        /// Loads the total count and up to topRows rows from the repository. It refills the
        /// existing collection instead of replacing it, so UI bindings to that instance keep
        /// working.
        /// </summary>
        public async Task LoadAllDocumentsResults(int topRows, Action loadCompleted)
        {
            this.IsBusy = true;
            TotalCountDocumentsNonInventoried = await UoW.DocumentoRepo.GetTotalDocumentsNonInventoried();
            List<DocumentoNoInventariadoResult> DocumentsResults = await UoW.DocumentoRepo.GetDocumentsNonInventoriedResults(topRows);
            // After this load, batch registration chooses the procedure by date alone.
            RegisterBasedOnItcontabIf = false;
            DocumentsNonInventoriedResults.Clear();
            foreach (DocumentoNoInventariadoResult d in DocumentsResults)
            {
                DocumentsNonInventoriedResults.Add(d);
            }
            OnPropertyChanged("DocumentsNonInventoriedResults");
            // loadCompleted runs before the cutoff-date seeding below, so the caller is told the
            // load is done while that save is still pending.
            loadCompleted();
            // A cutoff still at the minimum date is set to the current database time and saved, so
            // every document dated up to now goes to the Itcontab procedures.
            if (RegistrarInventariosConItcontabHasta.Value == DateTimeFormats.DateFromMinimum)
            {
                RegistrarInventariosConItcontabHasta.Value = DC.GetDateTime();
                RegistrarInventariosConItcontabHasta.Save();
            }
            IsBusy = false;
        }
        public async Task RegisterAllInBatch(Action<int, int> progress)
        {
            IsCanceled = false;
            IsBusy = true;
            //Get params
            int TotalCount = DocumentsNonInventoriedResults.Count;
            // The cutoff is cut to midnight here, unlike in RegisterAll. With a cutoff at 10:30 on
            // some day, a document at 09:00 that day goes to the Itcontab procedure in RegisterAll
            // (09:00 <= 10:30) but not here (09:00 > 00:00).
            DateTime registrarInventariosConItcontabHastaHoraCero = new DateTime(RegistrarInventariosConItcontabHasta.Value.Year,RegistrarInventariosConItcontabHasta.Value.Month,RegistrarInventariosConItcontabHasta.Value.Day,0,0,0);
            // Rows not yet covered by a full group; it drops by limitRows after each full group
            // and is set to 0 once the tail group is sent.
            int totalMissingRows = TotalCount;
            int rowNumber = 0;
            ProgressDescription = "Registrando inventario..";
            int percentProgressInteger = 0;
            int limitRows = 1000;
            List<int> docsIdsToRegister = new List<int>();
            Exception? exceptionOcurred = null;

            foreach (DocumentoNoInventariadoResult d in DocumentsNonInventoriedResults)
            {
                // Stops before the current row; IDs already queued but not yet sent are not
                // registered and those rows keep "Esperando lote".
                if (IsCanceled)
                {
                    d.EstadoOperacion = "Cancelado";
                    OnPropertyChanged("DocumentsNonInventoriedResults");
                    break;
                }
                rowNumber++;
                // Rows already "Registrado" from an earlier run over the same list are not queued.
                // The tail rebuild below picks rows by position and does not check this status.
                bool alreadyRegistered = d.EstadoOperacion == "Registrado";
                if (!alreadyRegistered)
                    docsIdsToRegister.Add(d.DocumentoID);
                // Percentage of rows visited, floored: row 250 of 1000 gives 25.
                decimal percentProgress = Convert.ToDecimal((rowNumber / (double)TotalCount) * 100);
                percentProgressInteger = Convert.ToInt32(Math.Floor(percentProgress));
                try
                {
                    if (!alreadyRegistered)
                        d.EstadoOperacion = "Esperando lote";
                    // A group is sent when rowNumber reaches a multiple of 1000, or once fewer
                    // than 1000 rows are left uncovered. For 2500 rows: groups go at rows 1000 and
                    // 2000 (totalMissingRows 1500, then 500), and at row 2001 the tail path sends
                    // rows 2001 to 2500 and breaks. With fewer than 1000 rows in all, the whole
                    // list goes as one group at row 1.
                    if (rowNumber % limitRows == 0 || totalMissingRows < limitRows)
                    {
                        if (totalMissingRows < limitRows)
                        {
                            totalMissingRows = 0;
                            docsIdsToRegister.Clear();
                            // Rebuilds the tail group from the current row to the end of the list,
                            // so the rows not yet visited are included without looping further.
                            foreach (DocumentoNoInventariadoResult obj in DocumentsNonInventoriedResults)
                            {
                                // IndexOf scans from the start of the collection and returns the
                                // first matching position; index rowNumber - 1 is the current row.
                                int index = DocumentsNonInventoriedResults.IndexOf(obj);
                                if (index >= rowNumber - 1)
                                    docsIdsToRegister.Add(obj.DocumentoID);
                            }
                        }
                        else
                            totalMissingRows -= limitRows;

                        // The procedure is chosen per document from its own date and Imputado
                        // flag, so the batch is split into one call per procedure.
                        var batchDocsIds = DocumentsNonInventoriedResults.Where(t => docsIdsToRegister.Contains(t.DocumentoID))
                            .ToLookup(t => (RegisterBasedOnItcontabIf && t.Imputado) || t.Fecha <= registrarInventariosConItcontabHastaHoraCero, t => t.DocumentoID);
                        // Indexing the lookup with a missing key yields an empty sequence, so the
                        // joined string is empty and the matching call below is skipped.
                        string literalListDocsItcontab = string.Join(",", batchDocsIds[true]);
                        string literalListDocs = string.Join(",", batchDocsIds[false]);
                        if (literalListDocsItcontab.Length > 0)
                            await DC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventCrearItinventEnLoteItcontab] @p0", literalListDocsItcontab);
                        if (literalListDocs.Length > 0)
                            await DC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventCrearItinventEnLote] @p0", literalListDocs);
                        // Rows are marked only after both calls return.
                        foreach (DocumentoNoInventariadoResult obj in DocumentsNonInventoriedResults.Where(t => docsIdsToRegister.Contains(t.DocumentoID)))
                        {
                            obj.EstadoOperacion = "Registrado";
                        }
                        docsIdsToRegister.Clear();
                        OnPropertyChanged("DocumentsNonInventoriedResults");
                        ProgressDescription = $"Registrado el {percentProgressInteger}%. Registrando otros {limitRows} documentos..";
                        progress(rowNumber, percentProgressInteger);
                        // The tail group ends the run; without this break the loop would keep
                        // visiting rows that were already sent.
                        if (totalMissingRows == 0)
                            break;
                    }
                    else
                        continue;

                }
                catch (Exception ex)
                {
                    d.EstadoOperacion = "Error";
                    exceptionOcurred = ex;
                    docsIdsToRegister.Clear();
                    break;
                }
            }
            // The completed or cancelled description is set only when no exception was caught.
            if (exceptionOcurred == null)
            {
                if (IsCanceled == false)
                    ProgressDescription = "Proceso completado 100%";
                else
                    ProgressDescription = $"Proceso cancelado en el {percentProgressInteger}%";
            }
            else
            {
                ProgressDescription = $"Ocurrió un error en el {percentProgressInteger}%";
                // This exit skips the final progress(0, 100) call and leaves IsBusy true.
                throw exceptionOcurred;
            }
            // (0, 100) is the final callback, telling the caller the run has finished.
            progress(0, 100);


        }

        /// <summary>
        /// Registers one document per stored procedure call. A failing document is marked Error and
        /// the loop goes on with the next one, so nothing is thrown to the caller. It does not set
        /// IsBusy.
        /// </summary>
        public async Task RegisterAll(Action<int, int> progress)
        {
            IsCanceled = false;
            int TotalCount = DocumentsNonInventoriedResults.Count;
            int rowNumber = 0;
            ProgressDescription = "Registrando inventario..";
            int percentProgressInteger = 0;
            int percentProgressAchieved = 0;

            foreach (DocumentoNoInventariadoResult d in DocumentsNonInventoriedResults)
            {
                if (IsCanceled)
                {
                    d.EstadoOperacion = "Cancelado";
                    OnPropertyChanged("DocumentsNonInventoriedResults");
                    break;
                }
                rowNumber++;
                decimal percentProgress = Convert.ToDecimal((rowNumber / (double)TotalCount) * 100);
                percentProgressInteger = Convert.ToInt32(Math.Floor(percentProgress));
                try
                {

                    // Compares against the full cutoff timestamp and ignores Imputado and
                    // RegisterBasedOnItcontabIf.
                    if (d.Fecha <= RegistrarInventariosConItcontabHasta.Value)
                        await DC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventCrearItinventItcontab] @p0", d.DocumentoID);
                    else
                        await DC.Database.ExecuteSqlRawAsync("EXEC dbo.[spInventCrearItinvent] @p0", d.DocumentoID);

                    // "Completado" is not the "Registrado" status that RegisterAllInBatch skips,
                    // so a later batch run over the same list queues these rows again.
                    d.EstadoOperacion = "Completado";
                    // Progress is reported only when a row's floored percentage lands exactly on a
                    // new multiple of 10. With 37 rows, row 7 gives 18 and row 8 gives 21, so 20%
                    // is never reported.
                    if (percentProgressInteger % 10 == 0 && percentProgressInteger > percentProgressAchieved)
                    {
                        percentProgressAchieved = percentProgressInteger;
                        OnPropertyChanged("DocumentsNonInventoriedResults");
                        ProgressDescription = $"Registrado el {percentProgressInteger}%. Registrando otro 10%..";
                        progress(rowNumber, percentProgressInteger);
                    }
                }
                catch (Exception)
                {
                    // The exception is swallowed; the loop goes on.
                    d.EstadoOperacion = "Error";
                }

            }
            if (IsCanceled == false)
                ProgressDescription = "Proceso completado 100%";
            else
                ProgressDescription = $"Proceso cancelado en el {percentProgressInteger}%";
            progress(0, 100);
        }

        /// <summary>
        /// Rebuilds DocumentsNonInventoriedResults from documents whose inventory and accounting
        /// differ. It first deletes zero-value rows, then compares one calendar month at a time
        /// from the earliest document's month to the current month, adding the differing documents
        /// in groups of 100.
        /// </summary>
        public async Task LoadAllDocumentsInventoriedForReProcess(Action<string> notifyProgress, Action loadCompleted)
        {
            // This early return does not call loadCompleted.
            if (AccountingAlreadyCompacted)
                return;
            IsBusy = true;
            List<int> documentsWithIssue;
            int totalCountDocumentsWithIssue = 0;
            var minDate = await UoW.DocumentoRepo.GetMinDocumentDate();
            DateTime fromDate = minDate.FechaConPrimerDia();
            DateTime ToDate = minDate.FechaUltimoDia();
            DocumentsNonInventoriedResults.Clear();
            // Lets RegisterAllInBatch route Imputado documents to the Itcontab procedure when
            // these rows are registered.
            RegisterBasedOnItcontabIf = true;
            TitleOperation = "Preparando registros contables";
            ProgressDescription = "Eliminando registros contables con articuloID IS NOT NULL AND cantidad=0 AND debito=0 AND credito=0 ";
            notifyProgress("Eliminando registros inválidos");
            // Three deletes in one batch. First, itcontab rows that have an article but zero
            // quantity, debit and credit. Second, itinvent rows of non-voided documents with zero
            // quantity and zero total cost. Third, itinvent rows of voided documents that have no
            // itcontab rows. They run before the comparison, so the deleted rows are not reported
            // as differences.
            await DC.Database.ExecuteSqlRawAsync("DELETE FROM itcontab WHERE articuloID IS NOT NULL AND cantidad=0 AND debito=0 AND credito=0;" +
                                                   "DELETE i FROM itinvent i INNER JOIN documento d ON i.documentID=d.id WHERE d.anulado=0 AND cantidad=0 and vrcostototal=0;" +
                                                @"DELETE i FROM itinvent i INNER JOIN documento d ON i.documentID=d.id WHERE d.anulado=1 AND EXISTS(SELECT 1 FROM itinvent WHERE documentid=i.documentID)
                                                AND NOT EXISTS(SELECT 1 FROM itcontab WHERE itcontab.documentID=i.documentID)"
                                                );

            TitleOperation = "Consultando diferencias";
            ProgressDescription = "Consultando diferencias entre inventarios y contabilidad..";
            notifyProgress("Iniciando comparación");
            await UoW.DocumentoRepo.CreateAndFillTmpDocResuContab();
            // The end bound uses the local machine clock (DateTime.Now), not the database time
            // used elsewhere.
            while (ToDate <= DateTime.Now.Date.FechaUltimoDia())
            {
                documentsWithIssue = await UoW.DocumentoRepo.GetDocumentsWithDiferencesBetweenInventoredAndAccountingResults(fromDate, ToDate);
                totalCountDocumentsWithIssue = documentsWithIssue.Count;
                List<int> documentsWithIssueBatch = new List<int>();
                List<int> documentsWithIssueBatchAccumulated = new List<int>();

                foreach (int d in documentsWithIssue)
                {
                    documentsWithIssueBatch.Add(d);
                    // A group is flushed at every 100 IDs, or once fewer than 100 IDs remain
                    // unaccumulated. For 250 IDs, groups go at 100 and 200. At ID 201 fewer than
                    // 100 remain, so every unaccumulated ID (201 to 250) is appended, including
                    // 201, which is already in the group. The group then holds 51 IDs, the
                    // accumulated count reaches 251, and the <= 0 test ends the loop.
                    if (documentsWithIssueBatch.Count % 100 == 0 || (totalCountDocumentsWithIssue - documentsWithIssueBatchAccumulated.Count) < 100)
                    {
                        if ((totalCountDocumentsWithIssue - documentsWithIssueBatchAccumulated.Count) < 100)
                        {
                            // Contains on a List inside Where scans the accumulated list once for
                            // each ID.
                            List<int> remainingDocuments = documentsWithIssue.Where(t => !documentsWithIssueBatchAccumulated.Contains(t)).ToList();
                            documentsWithIssueBatch.AddRange(remainingDocuments);
                        }
                        documentsWithIssueBatchAccumulated.AddRange(documentsWithIssueBatch);
                        // The rows returned for this group's IDs are appended to the working list.
                        List<DocumentoNoInventariadoResult> docs = await UoW.DocumentoRepo.GetDocumentsNonInventoriedResults(-1, true, documentsWithIssueBatch);

                        foreach (var e in docs)
                        {
                            DocumentsNonInventoriedResults.Add(e);
                        }
                        documentsWithIssueBatch.Clear();
                        if ((totalCountDocumentsWithIssue - documentsWithIssueBatchAccumulated.Count) <= 0)
                            break;

                    }
                }
                TotalCountDocumentsNonInventoried = DocumentsNonInventoriedResults.Count;
                OnPropertyChanged("DocumentsNonInventoriedResults");
                // Reports this month's count and the running total.
                notifyProgress($"Documentos con diferencias encontrados en {fromDate.ToString("MMM yyyy")}: {documentsWithIssue.Count}, total: {DocumentsNonInventoriedResults.Count}");
                // Moves to the next month; the loop ends once ToDate passes the end of the current
                // month.
                fromDate = fromDate.AddMonths(1).FechaConPrimerDia();
                ToDate = fromDate.FechaUltimoDia();
            }
            loadCompleted();
            IsBusy = false;
        }
        /// <summary>
        /// Fills DocumentsWithInventoriedAccountingDifferencesResults from the repository's
        /// per-document summary. It works one calendar year at a time, and topRows and FechaDesde
        /// are passed straight to the repository.
        /// </summary>
        public async Task LoadAllDocumentsWithInventoredAndAccountingDifferencesForReProcess(Action<string>? notifyProgress, Action loadCompleted, int topRows = 1000, DateTime? FechaDesde = null)
        {
            IsBusy = true;
            List<DocumentoContabInventarioDifResult> documentsWithIssue;
            int totalCountDocumentsWithIssue = 0;
            // The window starts at the current database year, so when the database and local
            // clocks are in the same year the loop runs once.
            DateTime fromDate = DC.GetDateTime().FechaPrimerDiaDelAño();
            DateTime ToDate = DC.GetDateTime().FechaUltimoDiaDelAño();
            DocumentsWithInventoriedAccountingDifferencesResults.Clear();
            RegisterBasedOnItcontabIf = true;
            TitleOperation = "Consultando diferencias";
            ProgressDescription = "Consultando diferencias totales por documento entre inventarios y contabilidad..";
            notifyProgress("Iniciando comparación");
            await UoW.DocumentoRepo.CreateAndFillTmpDocResuContab();

            while (ToDate <= DateTime.Now.Date.FechaUltimoDiaDelAño())
            {
                documentsWithIssue = await UoW.DocumentoRepo.GetDocumentsWithDiferencesBetweenInventoredAndAccountingSummarizedResults(fromDate, ToDate,topRows,FechaDesde);
                totalCountDocumentsWithIssue = documentsWithIssue.Count;
                List<int> documentsWithIssueBatch = new List<int>();
                List<int> documentsWithIssueBatchAccumulated = new List<int>();
                foreach (var d in documentsWithIssue)
                {
                    documentsWithIssueBatch.Add(d.DocumentoID);
                    // Same grouping as the monthly load, but the tail threshold is 1000 while
                    // groups are 100. For 2500 rows, groups of 100 go until 1600 IDs are
                    // accumulated; at ID 1601, 900 remain, so all remaining IDs join the tail
                    // group. With fewer than 1000 rows, everything goes in at the first row.
                    if (documentsWithIssueBatch.Count % 100 == 0 || (totalCountDocumentsWithIssue - documentsWithIssueBatchAccumulated.Count) < 1000)
                    {
                        if((totalCountDocumentsWithIssue - documentsWithIssueBatchAccumulated.Count) < 1000)
                        {
                            List<int> remainingDocuments = documentsWithIssue.Where(t => !documentsWithIssueBatchAccumulated.Contains(t.DocumentoID)).Select(t => t.DocumentoID).ToList();
                            documentsWithIssueBatch.AddRange(remainingDocuments);
                        }
                        documentsWithIssueBatchAccumulated.AddRange(documentsWithIssueBatch);

                        // Rows of the current group are converted with CloneTo and appended.
                        foreach (var doc in documentsWithIssue.Where(t => documentsWithIssueBatch.Contains(t.DocumentoID)))
                        {
                            var difResult = doc.CloneTo<DocumentoContabInventarioDifResult>();
                            DocumentsWithInventoriedAccountingDifferencesResults.Add(difResult);
                        }
                        documentsWithIssueBatch.Clear();
                        if ((totalCountDocumentsWithIssue - documentsWithIssueBatchAccumulated.Count) <= 0)
                            break;
                    }
                }

                TotalCountDocumentsWithInventoriedAccountingDifferences = DocumentsWithInventoriedAccountingDifferencesResults.Count;
                OnPropertyChanged("DocumentsWithInventoriedAccountingDifferencesResults");
                notifyProgress($"Documentos con diferencias encontrados en {fromDate.ToString("MMM yyyy")}: {documentsWithIssue.Count}, total: {DocumentsNonInventoriedResults.Count}");
                // Moves to the next year window.
                fromDate = fromDate.AddYears(1).FechaConPrimerDia();
                ToDate = fromDate.FechaUltimoDiaDelAño();
            }
            loadCompleted();
            IsBusy = false;
        }
        /// <summary>
        /// Raises PropertyChanged on every set, so each assignment refreshes the UI; TitleOperation
        /// is a plain auto-property and raises nothing.
        /// </summary>
        public string ProgressDescription
        {
            get { return _progressDescription; }
            set
            {
                _progressDescription = value;
                OnPropertyChanged("ProgressDescription");
            }
        }
        private string _progressDescription;
        public string TitleOperation { get; set; }
        /// <summary>
        /// Parsed in the constructor when the setting has a value; otherwise null until
        /// CompactDocumentsAccounting creates it.
        /// </summary>
        InformationProcessCompactAccounting ProcesoCompactacionContabilidad;
        /// <summary>
        /// Compacts the accounting of candidate documents in 12-month windows. It loads every
        /// candidate once, then filters each window in memory and sends the IDs in groups of 1000.
        /// Afterwards it records the run in the company settings, recalculates the document
        /// balances and rebuilds the views. An exception from any step propagates, and the
        /// re-enabling at the end is then not reached.
        /// </summary>
        public async Task CompactDocumentsAccounting(Action<string> notifyProgress, Action<int, int> progressStatusBar, Action loadCompleted)
        {
            IsBusy = true;

            DateTime fromDate = (await UoW.DocumentoRepo.GetMinDocumentDate()).FechaConPrimerDia();
            // The first window covers 12 months from the month of the earliest document and is
            // capped at the end of the current month.
            DateTime ToDate = fromDate.AddMonths(12).FechaUltimoDia();
            if (ToDate > DateTime.Now.Date.FechaUltimoDia())
                ToDate = DateTime.Now.Date.FechaUltimoDia();
            TitleOperation = "Compactando contabilidad..";
            ProgressDescription = "";
            notifyProgress("Consultando documentos para compactar");
            // Candidates are inventoried documents that have itcontab rows with an article and
            // whose ID is not in tmpdocresucontab, ordered by date.
            List<DocAno> ListResult = await DC.Set<DocAno>().FromSqlRaw(@"
                                            SELECT 
	                                            [Extent1].fecha,
                                                [Extent1].[id] AS [id]
                                                FROM [dbo].[documento] AS [Extent1]
                                                WHERE ([Extent1].[inventariado] = 1) 
	                                            AND ( EXISTS (SELECT 
                                                    1 AS [C1]
                                                    FROM [dbo].[itcontab] AS [Extent2]
                                                    WHERE ([Extent1].[id] = [Extent2].[documentID]) AND ([Extent2].[articuloID] IS NOT NULL)
				                                            )
		                                            )
	                                            AND [Extent1].id NOT IN(SELECT documentoID FROM tmpdocresucontab)
                                                ORDER BY [Extent1].fecha
	                                        ").ToListAsync();
            // After the capped window ends on the current month's last day, the next fromDate
            // falls past it and the loop stops.
            while (fromDate <= DateTime.Now.Date.FechaUltimoDia())
            {
                notifyProgress($"Consultando documentos desde {fromDate.ToString("MMM yyyy")} a: {ToDate.ToString("MMM yyyy")}");
                List<int> listDocumentsCompact = ListResult.Where(d => d.fecha >= fromDate && d.fecha <= ToDate).Select(d=>d.id).ToList();

                //Documentos Recalculados no deben hacerse nuevamente ya que toda su contabilidad en el periodo fue generada nuevamente
                foreach (var dCompact in listDocumentsCompact.ToList())
                {
                    // Exclusion uses whatever DocumentsNonInventoriedResults holds from the last
                    // load; if nothing was loaded, nothing is excluded.
                    if(DocumentsNonInventoriedResults.Any(t => t.DocumentoID == dCompact))
                        listDocumentsCompact.Remove(dCompact);
                }

                string message = $"Documentos encontrados para compactar de: {fromDate.ToString("MMM yyyy")} a: {ToDate.ToString("MMM yyyy")}, Total: {listDocumentsCompact.Count}";
                notifyProgress(message);
                int TotalCount = listDocumentsCompact.Count;
                int totalMissingRows = TotalCount;
                int rowNumber = 0;
                decimal percentProgress = 0;
                int percentProgressInteger = 0;
                int limitRows = 1000;
                List<int> docsIdsToRegister = new List<int>();
                // Indexes are disabled only for windows that have documents; they are re-enabled
                // once, after all windows, through DisabledOrRecreateIndexView.
                if (TotalCount > 0)
                {
                    //Disable index and recreate at finish the compacting process
                    await UoW.DocumentoRepo.DisabledOrRecreateIndexViewvwContabSaldosCuenta(false);
                    await UoW.DocumentoRepo.DisabledOrRecreateIndexViewvwContabSaldosDocumento(false);
                    await UoW.DocumentoRepo.DisabledOrRecreateIndexvwIVAResu(false);
                    await UoW.DocumentoRepo.DisabledOrRecreateIndexItcontab(false);
                }
                ProgressDescription = "Realizando compactación..";
                notifyProgress(message);
                foreach (int d in listDocumentsCompact)
                {
                    rowNumber++;
                    percentProgress = Convert.ToDecimal((rowNumber / (double)TotalCount) * 100);
                    percentProgressInteger = Convert.ToInt32(Math.Floor(percentProgress));
                    docsIdsToRegister.Add(Convert.ToInt32(d));
                    // Same grouping as RegisterAllInBatch: groups at multiples of 1000, then one
                    // tail group built from the current position to the end, followed by a break.
                    if (rowNumber % limitRows == 0 || totalMissingRows < limitRows)
                    {
                        if (totalMissingRows < limitRows)
                        {
                            totalMissingRows = 0;
                            docsIdsToRegister.Clear();
                            foreach (int obj in listDocumentsCompact)
                            {
                                int index = listDocumentsCompact.IndexOf(obj);
                                if (index >= rowNumber - 1)
                                    docsIdsToRegister.Add(Convert.ToInt32(obj));
                            }
                        }
                        else
                            totalMissingRows -= limitRows;

                        string literalListDocs = string.Join(",", docsIdsToRegister.ToArray());
                        var watch = new System.Diagnostics.Stopwatch();
                        watch.Start();
                        // Timed so that the description can show the duration of the last group.
                        await UoW.DocumentoRepo.ProcessCompactAccounting(literalListDocs);
                        watch.Stop();
                        docsIdsToRegister.Clear();                        
                        // Elapsed parts are printed without padding, so 3 minutes 7 seconds shows
                        // as 0:3:7.
                        ProgressDescription = $"Compactado el {percentProgressInteger}%. Tiempo transcurrido ultimo lote: {watch.Elapsed.Hours}:{watch.Elapsed.Minutes}:{watch.Elapsed.Seconds}.  Compactando otros {limitRows} documentos..";
                        progressStatusBar(rowNumber, percentProgressInteger);
                        if (totalMissingRows == 0)
                            break;
                    }
                    else
                    {
                        continue;
                    }

                }
                ProgressDescription = "Compactación del lote anterior finalizada";
                notifyProgress(message);
                // The next window starts the day after the previous one ended.
                fromDate = ToDate.AddDays(1);
                ToDate = fromDate.AddMonths(12).FechaUltimoDia();
            }
            ProgressDescription = "Compactación finalizada";
            notifyProgress("Finalizado");
            //Update company settings
            if (ProcesoCompactacionContabilidad == null)
            {
                ProcesoCompactacionContabilidad = new InformationProcessCompactAccounting();
            }
            // The enterprise is recorded only once, with the database time of the first run. Later
            // runs change neither the stored date nor the setting. Once saved,
            // AccountingAlreadyCompacted blocks the monthly reprocess load.
            if (!ProcesoCompactacionContabilidad.CompactedAccountingDate.Any(t => t.Item1 == DC.CurrentTransactionEnterpriseID))
            {
                Tuple<int, DateTime> EmpresaAValidar = new Tuple<int, DateTime>(DC.CurrentTransactionEnterpriseID, DC.GetDateTime());
                ProcesoCompactacionContabilidad.CompactedAccountingDate.Add(EmpresaAValidar);
                SpecialSettings.ProcesoCompactacionContabilidad.Value = JsonSerialization.Serialize(ProcesoCompactacionContabilidad);
                SpecialSettings.ProcesoCompactacionContabilidad.Save();
                AccountingAlreadyCompacted = true;
            }

            ProgressDescription = "Habilitando vistas materializadas";
            notifyProgress("Habilitando vistas materializadas contables nuevamente");
            // Balances are recalculated before the views and the itcontab index are restored.
            await UoW.DocumentoRepo.CalculateTotalBalanceDocument();
            await DisabledOrRecreateIndexView(true);
            loadCompleted();
            IsBusy = false;
        }

        /// <summary>
        /// Recreates each of the three views only when ExistsObjectSQL reports it absent, each in
        /// its own ReadCommitted transaction that is committed right after. The itcontab index call
        /// always receives true, whatever enable holds.
        /// </summary>
        private async Task DisabledOrRecreateIndexView(bool enable)
        {
            if (!await UoW.DocumentoRepo.ExistsObjectSQL("vwContabSaldosCuenta"))
            {
                using (var tran = DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    await UoW.DocumentoRepo.DisabledOrRecreateIndexViewvwContabSaldosCuenta(enable);
                    tran.Commit();
                }
            }
            if (!await UoW.DocumentoRepo.ExistsObjectSQL("vwContabSaldosDocumento"))
            {
                using (var tran = DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    await UoW.DocumentoRepo.DisabledOrRecreateIndexViewvwContabSaldosDocumento(enable);
                    tran.Commit();
                }
            }
            if (!await UoW.DocumentoRepo.ExistsObjectSQL("vwIVAResu"))
            {
                using (var tran = DC.Database.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    await UoW.DocumentoRepo.DisabledOrRecreateIndexvwIVAResu(enable);
                    tran.Commit();
                }
            }
            await UoW.DocumentoRepo.DisabledOrRecreateIndexItcontab(true);
        }

        /// <summary>
        /// Standalone command that restores the views and the itcontab index outside a compaction
        /// run.
        /// </summary>
        public async Task RecreateIndexViewAccountingCommand(Action<string> notifyProgress, Action loadCompleted)
        {
            IsBusy = true;
            TitleOperation = "Habilitando vistas materializadas";
            notifyProgress("Recreando vistas");
            await DisabledOrRecreateIndexView(true);
            notifyProgress("finalizado");
            loadCompleted();
            IsBusy = false;
        }

        /// <summary>
        /// Returns true when any of the three views is absent; all three existence queries always
        /// run before the result is decided.
        /// </summary>
        public async Task<bool> MissingSomeIndexViewAccounting()
        {
            bool ExistsViewContabSaldosCuenta = await UoW.DocumentoRepo.ExistsObjectSQL("vwContabSaldosCuenta");
            bool res1 = !ExistsViewContabSaldosCuenta;
            bool ExistsViewContabSaldosDocumento = await UoW.DocumentoRepo.ExistsObjectSQL("vwContabSaldosDocumento");
            bool res2 = res1 || (!ExistsViewContabSaldosDocumento);
            bool ExistsViewvwIVAResu = await UoW.DocumentoRepo.ExistsObjectSQL("vwIVAResu");
            if (res2 || !ExistsViewvwIVAResu)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Runs a fixed series of repository checks and returns human-readable lines; an empty list
        /// means no check found anything. Each offending row adds a header line plus a detail line,
        /// so a header repeats once per row.
        /// </summary>
        public async Task<List<string>> ValidateIntegrity()
        {
            List<string> messages = new List<string>();

            // Only the first two items of each tuple appear in the messages.
            List<Tuple<string, string, string, string, int>> documentsWithDifference = await UoW.DocumentoRepo.GetDocumentsWithItemDuplicated();
            foreach (var d in documentsWithDifference)
            {
                messages.Add("Existen documentos itinvent/itcontab duplicados");
                messages.Add($"documento: tipo:{d.Item1}, No: {d.Item2}");
            }

            int documentWithDifference = await UoW.DocumentoRepo.GetTotalDocumentWithDifferenceBetweenDocAndSummaryValues();
            if (documentWithDifference > 0)
            {
                messages.Add($"Existen {documentWithDifference} documentos con diferencia entre el valor del\n" +
                    "documento y suma de transacciones");
            }


            // Las siguientes son validaciones de que la información entre las tablas
            // items itinvent/citinvent/itcontab/ciitinvent correspondan a los documentos,
            //y que no existan items sin cabecera, ni cabecera sin lineas.

            //Items de razon general itinvent sin documento
            List<(string, string, decimal)> documentsItemsWithoutCab = await UoW.DocumentoRepo.GetDocumentsItemsWithoutCab();
            foreach (var d in documentsItemsWithoutCab)
            {
                messages.Add("Existen documentos sin cabecera");
                // "c2" formats the value as currency in the current culture.
                messages.Add($"Items {d.Item1}, documento: {d.Item2}, valor:{d.Item3.ToString("c2")}");
            }

            //Cabecera de documentos de razon general sin itinvent
            List<(string, string, decimal)> documentsWithoutItemsInvent = await UoW.DocumentoRepo.GetDocumentsWithoutItemInvent();
            foreach (var d in documentsWithoutItemsInvent)
            {
                messages.Add("Existen encabezados de documento general sin itinvent");
                messages.Add($"Encabezado: {d.Item1}, documento: {d.Item2}, valor: {d.Item3.ToString("c2")}");
            }

            //Items de costeo unitario citInvent sin documento
            List<(string, string, decimal)> documentsCostsItemsWithoutDocument = await UoW.DocumentoRepo.GetDocumentsCostsItemsWithoutDocument();
            foreach (var d in documentsCostsItemsWithoutDocument)
            {
                messages.Add("Existen costos itsin documento");
                messages.Add($"Items {d.Item1}  documento: {d.Item2} valor: {d.Item3.ToString("c2")}");
            }

            //Cabecera de documentos de costo unitario sin citInvent
            List<(string, string, decimal)> documentsWithoutItemsInvertido = await UoW.DocumentoRepo.GetDocumentsWithoutItemsInvertido();
            foreach (var d in documentsWithoutItemsInvertido)
            {
                messages.Add("Existen documentos con costos sin valor");
                messages.Add($"Encabezado: {d.Item1} documento: {d.Item2} valor: {d.Item3.ToString("c2")}");
            }

            //Items de razon general itcontab sin documento
            List<(string, string, decimal)> documentsAccountingItemsWithoutCab = await UoW.DocumentoRepo.GetDocumentsAccountingItemsWithoutCab();
            foreach (var d in documentsAccountingItemsWithoutCab)
            {
                messages.Add("Existen documentos sin cabecera");
                messages.Add($"Items {d.Item1}, documento: {d.Item2}, valor:{d.Item3.ToString("c2")}");
            }

            //Cabecera de documentos de razon general sin itcontab
            List<(string, string, decimal)> documentsWithoutAccountingItems = await UoW.DocumentoRepo.GetDocumentsWithoutAccountingItems();
            foreach (var d in documentsWithoutAccountingItems)
            {
                messages.Add("Existen encabezados de documento general sin itcontab");
                messages.Add($"Encabezado: {d.Item1}, documento: {d.Item2}, valor: {d.Item3.ToString("c2")}");
            }


            int pendingAccInvent = await UoW.DocumentoRepo.GetTotalPendingAccountingFromInvent();
            if (pendingAccInvent > 0)
            {
                messages.Add($"Existen {pendingAccInvent} documentos sin compactar en tabla itinvent");
            }

            int pendingCITAccInv = await UoW.DocumentoRepo.GetTotalPendingAccountingFromCit();
            if (pendingCITAccInv > 0)
            {
                messages.Add($"Existen {pendingCITAccInv} documentos sin compactat en tabla citinvent");
            }

            // Compares the highest year that has balances with the lowest year that has documents.
            int maxFechaSaldos = await UoW.DocumentoRepo.GetMaxYearBalance();
            int minFechaMovimientos = await UoW.DocumentoRepo.GetMinYearDocument();
            // Documents dated before the latest balance year produce the message that blocks
            // closing the inventory.
            if (minFechaMovimientos < maxFechaSaldos)
                messages.Add($"Existen saldos a partir del año {maxFechaSaldos} y documentos con\n" +
                      $"año menor ({minFechaMovimientos}), razón por la cual no se puede cerrar el inventario");
            return messages;
        }
        /// <summary>
        /// Only the two register loops read this flag; loads and compaction run to the end
        /// regardless.
        /// </summary>
        public void Cancel()
        {
            IsCanceled = true;
        }

    }

}
