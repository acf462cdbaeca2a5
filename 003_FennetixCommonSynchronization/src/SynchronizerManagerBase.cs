/*
 * Coordinates a set of SynchronizerBase instances for one run, either one after another or in
 * concurrent batches, and tracks overall progress and an outcome summary. Both entry points follow
 * the same order. StartTracking resets state, then ValidationsBeforeSynchronizing can abort, the
 * server version is fetched, the list is optionally narrowed to entities reported as changed, and
 * the synchronizers run in priority order. Each later pass reruns only those whose State is not
 * Completed, up to MaxNumberOfAttepts passes. FinishTracking then writes SyncRecordDate,
 * SyncRecordMessage and the per-entity failure messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;

namespace Fennetix.Common.Synchronization
{
    public abstract class SynchronizerManagerBase : BindableUI
    {
        /// <summary>
        /// Serializes the continuations that finish concurrently in simultaneous mode, so the
        /// ProgressStep increment and the progress read for logging do not interleave.
        /// </summary>
        private readonly object finishSimultaneousLockObject = new object();

        private readonly Stopwatch sWatch = new Stopwatch();
        /// <summary>
        /// The default set used when no explicit list is passed. The two collections below only
        /// mark members of a run for ordering and waiting.
        /// </summary>
        private readonly ObservableCollection<SynchronizerBase> _Synchronizers = new ObservableCollection<SynchronizerBase>();

        private readonly ObservableCollection<SynchronizerBase> _PrioritizedSynchronizers =
            new ObservableCollection<SynchronizerBase>();

        private readonly ObservableCollection<SynchronizerBase> _FirstOfAllSynchronizers =
            new ObservableCollection<SynchronizerBase>();

        /// <summary>
        /// Count of finished runs used by ProgressStep. Each pass seeds it with the number already
        /// completed.
        /// </summary>
        private int currentCantSincro;
        private double _Progress;
        private bool _ChangesOnly;
        private bool _DeleteDocuments;
        private bool _EnableNotificationRemoteChangeTables = true;
        private int _MaxNumberOfSimultaneousSyncs;

        /// <summary>
        /// Defaults to 2, meaning one pass plus one retry for synchronizers that did not complete.
        /// </summary>
        private int _MaxNumberOfAttepts = 2;

        private DateTime _SyncRecordDate;
        private string _SyncRecordMessager;
        private Dictionary<string, string> _SyncRecordFailedMessages = new Dictionary<string, string>();

        protected SynchronizerManagerBase(IUnitOfWork uowBase)
        {
            UOWBase = uowBase;
        }

        /// <summary>
        /// Returning false ends the run right after StartTracking. FinishTracking is then not
        /// called, so the SyncRecord properties keep their previous values.
        /// </summary>
        protected abstract Task<bool> ValidationsBeforeSynchronizing();

        public virtual IUnitOfWork UOWBase { get; set; }

        public virtual ObservableCollection<SynchronizerBase> Synchronizers => _Synchronizers;

        /// <summary>
        /// Backed by the prioritized collection. Its members are ordered after
        /// FirstOfAllSynchronizers and, in simultaneous mode, awaited only at the end of each pass.
        /// </summary>
        public virtual ObservableCollection<SynchronizerBase> LongRunningSynchronizers => _PrioritizedSynchronizers;

        public virtual ObservableCollection<SynchronizerBase> FirstOfAllSynchronizers => _FirstOfAllSynchronizers;

        public TimeSpan ElapsedTime => sWatch.Elapsed;

        public double Progress
        {
            get => _Progress;
            set
            {
                _Progress = value;
                OnPropertyChanged();
            }
        }

        public bool ChangesOnly
        {
            get => _ChangesOnly;
            set
            {
                _ChangesOnly = value;
                OnPropertyChanged();
            }
        }

        public bool DeleteDocuments
        {
            get => _DeleteDocuments;
            set
            {
                _DeleteDocuments = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Checked only by the sequential loop. Skipped synchronizers keep State None, so they
        /// count as not completed and the retry loop runs again.
        /// </summary>
        public bool IsSyncCancelled { get; set; }

        protected bool EnableNotificationRemoteChangeTables
        {
            get => _EnableNotificationRemoteChangeTables;
            set => _EnableNotificationRemoteChangeTables = value;
        }

        public int MaxNumberOfSimultaneousSyncs
        {
            get => _MaxNumberOfSimultaneousSyncs;
            set
            {
                // Zero is allowed and means no batch limit: every remaining synchronizer starts
                // before the first wait.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value),
                        "'MaxNumberOfSimultaneousSyncs' debe ser mayor o igual a cero.");
                }

                _MaxNumberOfSimultaneousSyncs = value;
            }
        }

        public int MaxNumberOfAttepts
        {
            get => _MaxNumberOfAttepts;
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException(nameof(value),
                        "'MaxNumberOfAttepts' debe ser mayor o igual a uno.");
                }

                _MaxNumberOfAttepts = value;
            }
        }

        /// <summary>
        /// Names that survive change filtering and always run with ChangesOnly false.
        /// </summary>
        public virtual string[] EntitiesToAlwaysFullSync => new string[0];

        public DateTime SyncRecordDate
        {
            get => _SyncRecordDate;
            set
            {
                _SyncRecordDate = value;
                OnPropertyChanged();
            }
        }

        public string SyncRecordMessage
        {
            get => _SyncRecordMessager;
            set
            {
                _SyncRecordMessager = value;
                OnPropertyChanged();
            }
        }

        public Dictionary<string, string> SyncRecordFailedMessages => _SyncRecordFailedMessages;

        public SynchronizerBase GetSynchronizer<TLocal>()
        {
            var t = typeof(TLocal);
            // Matches the exact LocalType only. First throws InvalidOperationException when no
            // synchronizer matches.
            return Synchronizers.Where(s => s.LocalType == t).First();
        }

        protected void CheckSynchronizers()
        {
            // A synchronizer in both collections would get priority score 3. This check runs only
            // when a subclass calls it, because neither sync method does.
            if (FirstOfAllSynchronizers.Intersect(LongRunningSynchronizers).Any())
            {
                throw new Exception(
                    "Un sincronizador no debe estar en 'FirstOfAllSynchronizers' y 'LongRunningSynchronizers' al mismo tiempo.");
            }
        }

        /// <summary>
        /// Keeps synchronizers whose EntityName appears in the changed-table list, or whose name is
        /// in EntitiesToAlwaysFullSync. For example, with list {"A"}, the synchronizers A, B and
        /// always-full C give A and C. With changeInvertFilter they give B and C.
        /// </summary>
        protected virtual async Task<List<SynchronizerBase>> FilterDefinitiveSyncs(
            List<SynchronizerBase> definitiveSyncs,
            bool changeInvertFilter = false)
        {
            var res = await GetNotificationRemoteChangeTables();
            var entityNameToFilters = res;
            // A null list means no filtering, and the input list is returned unchanged.
            if (entityNameToFilters != null)
            {
                if (!changeInvertFilter)
                {
                    definitiveSyncs = definitiveSyncs
                        .Where(t => entityNameToFilters.Contains(t.EntityName) ||
                                    EntitiesToAlwaysFullSync.Contains(t.EntityName)).ToList();
                }
                else
                {
                    definitiveSyncs = definitiveSyncs
                        .Where(t => !entityNameToFilters.Contains(t.EntityName) || 
                                    EntitiesToAlwaysFullSync.Contains(t.EntityName)).ToList();
                }
            }

            return definitiveSyncs;
        }

        /// <summary>
        ///     Si includedSynchros esta vacio, usa todos los asignados.
        /// </summary>
        public virtual async Task SyncronizeAllSecuencialyAsync(params SynchronizerBase[] includedSynchros)
        {
			StartTracking(SyncMode.Sequential);

            if (!await ValidationsBeforeSynchronizing())
            {
                return;
            }

            // An empty params array selects every registered synchronizer.
            var originalSyncs = includedSynchros.Length == 0
                ? Synchronizers.ToList()
                : includedSynchros.ToList();

            var definitiveSyncs = originalSyncs;
            // The version is fetched once, before filtering, and handed to every synchronizer in
            // every pass.
            var currentServerVersion = await GetVersionSyncActual();

            if (ChangesOnly && EnableNotificationRemoteChangeTables)
            {
                try
                {
                    definitiveSyncs = await FilterDefinitiveSyncs(definitiveSyncs);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            // Only the sequential path marks filtered-out synchronizers as WithoutChanges. This
            // raises their status text and state notifications.
            foreach (var sync in originalSyncs)
            {
                if (!definitiveSyncs.Contains(sync))
                {
                    sync.State = SyncState.WithoutChanges;
                }
            }

            var numberOfAttempts = 0;
            // Sort score is 2 for FirstOfAll and 1 for LongRunning, so FirstOfAll members run
            // first, then long-running ones, then the rest. OrderByDescending is stable, so ties
            // keep list order.
            var remainingSynchros = definitiveSyncs.OrderByDescending(s =>
                (FirstOfAllSynchronizers.Contains(s) ? 2 : 0) + (LongRunningSynchronizers.Contains(s) ? 1 : 0))
                .ToList();

            do
            {
                numberOfAttempts++;

                // Progress resumes from those already completed. For example, with 10
                // synchronizers and 3 left, the counter starts at 7 and the next step shows 0.8.
                currentCantSincro = definitiveSyncs.Count - remainingSynchros.Count;

                foreach (var s in remainingSynchros)
                {
                    if (!IsSyncCancelled)
                    {
                        s.UOWBase = UOWBase;
                        s.SyncMode = SyncMode.Sequential;
                        // A synchronizer runs changes-only only when the manager does and its
                        // entity is not in the always-full list.
                        s.ChangesOnly = !EntitiesToAlwaysFullSync.Contains(s.EntityName) && ChangesOnly;
                        s.currentServerVersion = currentServerVersion;

                        OtherAssignations(s);

                        // Runs are awaited one at a time. An exception thrown here propagates and
                        // ends the whole run without FinishTracking.
                        await s.SynchronizeAsync();

                        ProgressStep(definitiveSyncs);
                    }
                }

                // The next pass takes every synchronizer not in Completed, including Failed ones
                // and any skipped after cancellation.
                remainingSynchros = definitiveSyncs.Where(s => s.State != SyncState.Completed).ToList();
            } while (numberOfAttempts < MaxNumberOfAttepts & remainingSynchros.Count > 0);

            // Receives the number of passes actually made, which FinishTracking reports as
            // attempts.
            FinishTracking(definitiveSyncs, numberOfAttempts);
        }

        /// <summary>
        ///     Si includedSynchros esta vacio, usa todos los asignados.
        /// </summary>
        public virtual async Task SyncronizeAllSimultaneouslyAsync(params SynchronizerBase[] includedSynchros)
        {
            StartTracking(SyncMode.Simultaneous);

            if (!await ValidationsBeforeSynchronizing())
            {
                return;
            }

            // Unlike the sequential path, filtered-out synchronizers keep State None here instead
            // of becoming WithoutChanges.
            var definitiveSyncs = includedSynchros.Length == 0 ? Synchronizers.ToList() : includedSynchros.ToList();

            var currentServerVersion = await GetVersionSyncActual();

            if (ChangesOnly && EnableNotificationRemoteChangeTables)
            {
                try
                {
                    // This inline filter matches the default FilterDefinitiveSyncs but does not
                    // call it, so an override of that method has no effect on this path.
                    var tablesChanged = await GetNotificationRemoteChangeTables();
                    if (tablesChanged != null)
                    {
                        definitiveSyncs = definitiveSyncs
                            .Where(t => tablesChanged.Contains(t.EntityName) ||
                                        EntitiesToAlwaysFullSync.Contains(t.EntityName)).ToList();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }

            var tasksToWait = new List<Task>();
            var tasksToWaitLongRunning = new List<Task>();
            var numberOfAttempts = 0;
            var remainingSynchros = definitiveSyncs
                .OrderByDescending(syn =>
                    (FirstOfAllSynchronizers.Contains(syn) ? 2 : 0) +
                    (LongRunningSynchronizers.Contains(syn) ? 1 : 0)).ToList();

            do
            {
                numberOfAttempts++;

                currentCantSincro = definitiveSyncs.Count() - remainingSynchros.Count();

                // The index is 1-based so that the modulo test below marks batch boundaries.
                for (var i = 1; i <= remainingSynchros.Count; i++)
                {
                    var s = remainingSynchros[i - 1];

                    s.UOWBase = UOWBase;
                    s.ChangesOnly = !EntitiesToAlwaysFullSync.Contains(s.EntityName) && ChangesOnly;
                    s.currentServerVersion = currentServerVersion;
                    s.SyncMode = SyncMode.Simultaneous;

                    OtherAssignations(s);

                    // ContinueWith runs whether the synchronizer's task succeeds or faults. The
                    // continuation itself completes normally, so one faulted synchronizer does not
                    // break the batch wait.
                    var task = s.SynchronizeAsync().ContinueWith(ta =>
                    {
                        lock (finishSimultaneousLockObject)
                        {
                            ProgressStep(definitiveSyncs);
                            s.LogSimultaneousFinish(Progress.ToString("P0"));
                        }
                    });

                    if (FirstOfAllSynchronizers.Contains(s))
                    {
                        // A FirstOfAll synchronizer must finish, including its progress step,
                        // before the next one starts. It is still added to the batch list below.
                        await task;
                    }

                    // Long-running tasks skip batch counting and are awaited together after the
                    // loop, so they overlap with the later batches.
                    if (LongRunningSynchronizers.Contains(s))
                    {
                        tasksToWaitLongRunning.Add(task);
                        continue;
                    }

                    // A limit of zero makes the batch size the whole remaining list.
                    var total = MaxNumberOfSimultaneousSyncs == 0
                        ? remainingSynchros.Count
                        : MaxNumberOfSimultaneousSyncs;

                    tasksToWait.Add(task);

                    // With a limit of 3 and 7 ordinary synchronizers, the loop waits after the
                    // 3rd, 6th and 7th. The index counts every position, including long-running
                    // ones.
                    if (i % total == 0 | i == remainingSynchros.Count)
                    {
                        await Task.WhenAll(tasksToWait);
                        tasksToWait.Clear();
                    }
                }

                // The pass ends only after every long-running task has finished, so the Completed
                // check below sees their final states.
                await Task.WhenAll(tasksToWaitLongRunning);
                tasksToWaitLongRunning.Clear();

                remainingSynchros = definitiveSyncs.Where(s => s.State != SyncState.Completed).ToList();
            } while (numberOfAttempts < MaxNumberOfAttepts & remainingSynchros.Count > 0);

            FinishTracking(definitiveSyncs, numberOfAttempts);
        }

        protected virtual void OtherAssignations(SynchronizerBase s)
        {
        }

        /// <summary>
        /// Returns a null task when notifications are disabled. The base version throws when they
        /// are enabled, so subclasses using change filtering must override it.
        /// </summary>
        public virtual Task<List<string>> GetNotificationRemoteChangeTables()
        {
            if (EnableNotificationRemoteChangeTables)
            {
                throw new NotImplementedException();
            }

            return null;
        }

        /// <summary>
        /// The base version throws, so subclasses must override it before either sync method can
        /// run.
        /// </summary>
        protected virtual Task<int> GetVersionSyncActual()
        {
            throw new NotImplementedException();
        }

        protected virtual void InitializeSynchronizers()
        {
        }

        /// <summary>
        /// Resets every registered synchronizer to None, including ones outside this run.
        /// Synchronizers passed in but not registered are not reset.
        /// </summary>
        protected void StartTracking(SyncMode syncMode)
        {
            StatusMessage = "Sincronizando...";
            currentCantSincro = 0;
            Progress = 0;

            foreach (var s in Synchronizers)
            {
                s.State = SyncState.None;
            }

            sWatch.Restart();
        }

        protected virtual void FinishTracking(List<SynchronizerBase> targetSyncs,
            int realNumberOfAttempts)
        {
            // Any state other than Failed counts as completed in the totals. For example, 10
            // targets with 2 Failed give "Completados: 8 de 10, Fallidos: 2".
            sWatch.Stop();

            string elapsed = sWatch.Elapsed.ToString(@"hh\:mm\:ss\.fff");
            var failed = targetSyncs.Where(s => s.State == SyncState.Failed).ToList();
            var countsMssg =
                $"Completados: {(targetSyncs.Count - failed.Count)} de {targetSyncs.Count}, Fallidos: {failed.Count}";
            var mssg = $"------ SINC FINALIZADA. Duración: {elapsed}. {countsMssg}, Intentos: {realNumberOfAttempts}" +
                       "\r\n\r\n";

            StatusMessage = null;
            SyncRecordDate = DateTime.Now;
            SyncRecordMessage = mssg + (failed.Any()
                                            ? "FALLIDOS: \r\n" + string.Join(", ", failed.Select(f => f.EntityName))
                                            : string.Empty);

            SyncRecordFailedMessages.Clear();
            foreach (var f in failed)
            {
                // Dictionary.Add throws ArgumentException if two failed synchronizers share an
                // EntityName. A missing SyncError stores a null message.
                SyncRecordFailedMessages.Add(f.EntityName, f.SyncError?.Message);
            }
        }

        protected void ProgressStep(IEnumerable<SynchronizerBase> synchros)
        {
            currentCantSincro++;
            // Divides the incremented count by the list size. For example, the 3rd finish out of 4
            // gives 0.75.
            Progress = (double)currentCantSincro / synchros.Count();
        }
    }
}
