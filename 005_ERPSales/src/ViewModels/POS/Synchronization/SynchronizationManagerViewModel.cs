/*
 * Drives point-of-sale synchronization for a view. It wraps a POSSynchronizerManager built over
 * the local unit of work, exposes one SynchronizerViewModel row per synchronizer, and mirrors the
 * manager's options and progress as bindable properties. Sync picks the sequential or the parallel
 * run. Each run returns early if IsRunning is set, runs the manager, then refreshes the
 * sync-record messages through ProcessSyncRecord. Manager events and status messages are
 * marshalled onto the captured SynchronizationContext.
 */
using Fennetix.Common.MVVM.Messaging;
using ERP.DAL.Repositories;
using ERP.Entities;
using ERP.Sales.POS.Synchronization;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;

using ERP.Constants.Tables;
using Fennetix.Common.Synchronization;
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.MVVM;
using System.Threading.Tasks;

using System.Data.Common;
using ERP.Sales.Core.Configuration;

namespace ERP.Sales.ViewModels.POS.Synchronization {
    public class SynchronizationManagerViewModel : ViewModelBase {
        private UnitOfWorkEF UOW;
        /// <summary>
        /// Captured UI context; callbacks from the manager and every Messaging call are routed
        /// through it with InvokeIfRequired.
        /// </summary>
        private SynchronizationContext syncContext;
        private bool fieldsInitialized;
        public bool SequentialSync { get; set; } = true;

        /// <summary>
        /// Any existing company row turns on OnlyChanges. With none, the value stays false and the
        /// setter sees no change. DeleteDocuments then keeps its initial true and
        /// EnableOptionDeleteDocuments stays false, and neither is passed to SyncManager.
        /// </summary>
        public SynchronizationManagerViewModel(UnitOfWorkEF uow, POSIntegrationModel model, string deviceID, SynchronizationContext syncContext) {
            UOW = uow;
            SyncManager = new POSSynchronizerManager(UOW, model);
            this.syncContext = syncContext;

            OnlyChanges = UOW.EmpresaRepo.Count() > 0;

            // Rows are created in the manager's Synchronizers order, and each one subscribes to
            // its own synchronizer's events.
            foreach (SynchronizerBase i in SyncManager.Synchronizers) {
                Synchros.Add(new SynchronizerViewModel(i, syncContext));
            }

            // Only Progress changes are forwarded. A fraction of 0.456 formats with P0 as 46
            // percent, in the current culture's percent pattern.
            SyncManager.PropertyChanged += delegate (object s, PropertyChangedEventArgs a) {
                syncContext.InvokeIfRequired(() => {
                    if (a.PropertyName == nameof(SyncManager.Progress)) {
                        Progress = SyncManager.Progress.ToString("P0");
                    }
                });
            };

            // Fills the record messages at construction, so the view has text before any sync
            // runs.
            ProcessSyncRecord(fromSettings: true);
        }

        void InitFields() {
            if (fieldsInitialized) return;
            fieldsInitialized = true;
        }

        public POSSynchronizerManager SyncManager { get; }
        /// <summary>
        /// Checked at the start of both sync methods, so a second call while one is running returns
        /// without doing anything.
        /// </summary>
        public bool IsRunning { get; set; }

        bool _OnlyChanges;
        /// <summary>
        /// Setting this to true means changes only, which turns DeleteDocuments off and enables its
        /// option. Setting it to false turns DeleteDocuments on and disables the option. The value
        /// is also pushed to SyncManager.ChangesOnly, and unchanged values are ignored.
        /// </summary>
        public bool OnlyChanges {
            get { return _OnlyChanges; }
            set {
                if (value != _OnlyChanges) {
                    _OnlyChanges = value;
                    DeleteDocuments = !value;
                    EnableOptionDeleteDocuments = value;
                    SyncManager.ChangesOnly = value;
                    OnPropertyChanged(nameof(OnlyChanges));
                }
            }
        }
        bool _DeleteDocuments = true;
        public bool DeleteDocuments {
            get { return _DeleteDocuments; }
            set {
                if (value != _DeleteDocuments) {
                    _DeleteDocuments = value;
                    SyncManager.DeleteDocuments = value;
                    OnPropertyChanged(nameof(DeleteDocuments));
                }
            }
        }
        bool _EnableOptionDeleteDocuments;
        public bool EnableOptionDeleteDocuments {
            get { return _EnableOptionDeleteDocuments; }
            set {
                if (value != _EnableOptionDeleteDocuments) {
                    _EnableOptionDeleteDocuments = value;
                    OnPropertyChanged(nameof(EnableOptionDeleteDocuments));
                }
            }
        }

        /// <summary>
        /// A BindingList lets the view see the rows added in the constructor; the list itself is
        /// only assigned here.
        /// </summary>
        BindingList<SynchronizerViewModel> _Synchros = new BindingList<SynchronizerViewModel>();
        public BindingList<SynchronizerViewModel> Synchros => _Synchros;

        /// <summary>
        /// Only the minute and second components are formatted, so 65 seconds shows as 01:05 and
        /// hours do not appear. No change notification is raised for this property here.
        /// </summary>
        public string ElapsedTime => $"{SyncManager.ElapsedTime:mm':'ss}";

        string _Progress = 0.ToString("P0");
        public string Progress {
            get => _Progress;
            private set {
                _Progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        string _SyncRecordDateMessage;
        public string SyncRecordDateMessage {
            get => _SyncRecordDateMessage;
            set {
                _SyncRecordDateMessage = value;
                OnPropertyChanged(nameof(SyncRecordDateMessage));
            }
        }

        string _SyncRecordCompletedMessage;
        public string SyncRecordCompletedMessage {
            get => _SyncRecordCompletedMessage;
            set {
                _SyncRecordCompletedMessage = value;
                OnPropertyChanged(nameof(SyncRecordCompletedMessage));
            }
        }

        /// <summary>
        /// Stored as object and read through Convert.ToString. After ProcessSyncRecord assigns
        /// null, the getter returns an empty string rather than null.
        /// </summary>
        object _SyncRecordFullMessage;
        public string SyncRecordFullMessage {
            get => Convert.ToString(_SyncRecordFullMessage);
            set {
                _SyncRecordFullMessage = value;
                OnPropertyChanged(nameof(SyncRecordFullMessage));
            }
        }

        bool _LastSyncAttemptHasFailed;
        public bool LastSyncAttemptHasFailed {
            get => _LastSyncAttemptHasFailed;
            set {
                _LastSyncAttemptHasFailed = value;
                OnPropertyChanged(nameof(LastSyncAttemptHasFailed));
            }
        }

        string _LastSyncAttemptMessage;
        public string LastSyncAttemptMessage {
            get => _LastSyncAttemptMessage;
            set {
                _LastSyncAttemptMessage = value;
                OnPropertyChanged(nameof(LastSyncAttemptMessage));
            }
        }

        public bool IsSyncCancelled {
            get => SyncManager.IsSyncCancelled;
            set => SyncManager.IsSyncCancelled = value;
        }

        /// <summary>
        /// SequentialSync defaults to true, so the sequential path runs unless a caller turns it
        /// off.
        /// </summary>
        public Task Sync() {
            if (SequentialSync) {
                return SyncSequential();
            } else {
                return SyncParalell();
            }
        }

        /// <summary>
        /// Detaches every tracked entity in both the local and the remote contexts first, so later
        /// queries read fresh rows instead of cached instances. Entries pending as Added, Modified
        /// or Deleted are dropped without being saved.
        /// </summary>
        public async Task SyncSequential() {
            if (IsRunning) return;

            // Clean LOCAL ef
            foreach (var x in UOW.DC.ChangeTracker.Entries().Where(e => e.State == Microsoft.EntityFrameworkCore.EntityState.Added
                    || e.State == Microsoft.EntityFrameworkCore.EntityState.Deleted
                    || e.State == Microsoft.EntityFrameworkCore.EntityState.Modified
                    || e.State == Microsoft.EntityFrameworkCore.EntityState.Unchanged).ToList()) {
                // ToList takes a snapshot first, because detaching while enumerating the change
                // tracker would alter the sequence being walked.
                x.State = Microsoft.EntityFrameworkCore.EntityState.Detached;
            }

            // Clean REMOTE ef
            foreach (var x in ((POSIntegrationModel)SyncManager.IntegrationModel).RemoteUoW.DC.ChangeTracker.Entries().Where(e => e.State == Microsoft.EntityFrameworkCore.EntityState.Added
                    || e.State == Microsoft.EntityFrameworkCore.EntityState.Deleted
                    || e.State == Microsoft.EntityFrameworkCore.EntityState.Modified
                    || e.State == Microsoft.EntityFrameworkCore.EntityState.Unchanged).ToList()) {
                x.State = Microsoft.EntityFrameworkCore.EntityState.Detached;
            }

            MessagingShowStatus("Sincronizando (secuencial)...");
            IsRunning = true;
            SynchronizerBase.LogDetailLevel = LogDetailLevel.States;
            PreSync();

            // Each synchronizer starts the run from None; a row that receives this state shows
            // grey with no symbol.
            foreach (var synchro in SyncManager.Synchronizers) {
                synchro.State = SyncState.None;
            }

            await SyncManager.SyncronizeAllSecuencialyAsync();

            PostSync();
            ProcessSyncRecord();
            IsRunning = false;
            MessagingShowStatus("Sincronizacion finalizada");
        }

        /// <summary>
        /// Sets MaxNumberOfSimultaneousSyncs to 12. Unlike the sequential path, it neither detaches
        /// tracked entities nor resets synchronizer states before starting.
        /// </summary>
        public async Task SyncParalell() {
            if (IsRunning) return;

            MessagingShowStatus("Sincronizando (paralela)...");
            IsRunning = true;
            SyncManager.MaxNumberOfSimultaneousSyncs = 12;
            SynchronizerBase.LogDetailLevel = LogDetailLevel.States;
            PreSync();
            await SyncManager.SyncronizeAllSimultaneouslyAsync();
            PostSync();
            ProcessSyncRecord();
            IsRunning = false;
            MessagingShowStatus("Sincronizacion finalizada");
        }

        public void PreSync() {
        }

        public void PostSync() {
        }

        /// <summary>
        /// syncRecordDate starts null, so this sets the not-synchronized message and clears the
        /// completed and full messages. failedMessages comes from the manager's record.
        /// </summary>
        public void ProcessSyncRecord(bool fromSettings = false) {
            DateTime? syncRecordDate = null;
            var failedMessages = SyncManager.SyncRecordFailedMessages;
            var isFailed = false;
            string stateDescription = null;

            if (syncRecordDate == null) {
                SyncRecordDateMessage = "No se ha sincronizado el dispositivo.";
                SyncRecordCompletedMessage = null;
                SyncRecordFullMessage = null;
            } else {
                // With a date, the completed text reports failures by count: three failed entries
                // give Fallidos: 3, and none gives Completado.
                isFailed = failedMessages.Count > 0;
                SyncRecordDateMessage = "Ult. " + syncRecordDate?.ToString("ddd dd/MM, hh:mm") + ". ";

                SyncRecordCompletedMessage = isFailed ? "Fallidos: " + failedMessages.Count : "Completado";

                // The full text is the date line, a blank line, the state description and another
                // blank line. A DETALLES block follows, listing each failure's key and value with
                // blank lines between them.
                var cuerpo = new StringBuilder();
                cuerpo.AppendLine($"{SyncRecordDateMessage}");
                cuerpo.AppendLine();
                cuerpo.AppendLine($"{stateDescription}");
                cuerpo.AppendLine();
                if (failedMessages.Any()) {
                    cuerpo.AppendLine("DETALLES");
                    cuerpo.AppendLine("-------------------------------");
                    foreach (var msg in failedMessages) {
                        cuerpo.AppendLine($"{msg.Key}");
                        cuerpo.AppendLine($"{msg.Value}");
                        cuerpo.AppendLine();
                    }
                }
                SyncRecordFullMessage = cuerpo.ToString();
            }
        }

        public void ViewSyncDetails() {
            // Shows the full message; when it has been cleared, the box receives an empty string.
            Messaging.ShowMsgBox(SyncRecordFullMessage);
        }

        /// <summary>
        /// The delegate is built on first use and reused on later calls.
        /// </summary>
        SendOrPostCallback MessagingShowLoadingDelegate;
        void MessagingShowLoading(string msg = null) {
            if (MessagingShowLoadingDelegate == null) {
                MessagingShowLoadingDelegate = s => Messaging.ShowLoading((string)s);
            }
            syncContext.InvokeIfRequired(MessagingShowLoadingDelegate, msg);
        }

        void MessagingHideLoading() {
            syncContext.InvokeIfRequired(s => Messaging.HideLoading(), null);
        }

        void MessagingShowStatus(string msg = null) {
            // msg is captured by the lambda, so the state argument is passed as null.
            syncContext.InvokeIfRequired(s => Messaging.ShowStatus(msg), null);
        }
    }
}
