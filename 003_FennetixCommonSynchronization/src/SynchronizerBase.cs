/*
 * Base class for one entity's synchronizer. It holds the local and remote entity types, exposes
 * bindable State, Progress, ChangesOnly and SyncError, and copies simple property values from a
 * remote object onto a local one. Subclasses override SynchronizeAsync to do the work. They call
 * StartTracking to zero the counters and restart the stopwatch, set State as they go, and call
 * FinishTracking to stop timing. Every State assignment becomes a status message through SetState,
 * and its extra text depends on the static LogDetailLevel shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Serialization;

namespace Fennetix.Common.Synchronization
{
    public class SynchronizerBase : BindableUI
    {
        private readonly Lazy<Dictionary<string, PropertyInfo>> _LocalProperties;
        private readonly Lazy<Dictionary<string, PropertyInfo>> _RemoteProperties;
        /// <summary>
        /// Zeroed by StartTracking and filled by subclasses. SetState and LogSimultaneousFinish put
        /// them into status text.
        /// </summary>
        protected int CountToDelete;
        protected int CountToSave;
        protected int CountFinal;
        private List<SyncState> _SimultaneousStatesToPrint;
        private readonly List<string> _FieldsToUpdate = new List<string>();
        private readonly List<string> _FieldsToNotUpdate = new List<string>();
        private readonly List<string> _FieldsToNotInsert = new List<string>();
        /// <summary>
        /// Restarted by StartTracking and stopped by FinishTracking. Elapsed reads it.
        /// </summary>
        private readonly Stopwatch SWatch = new Stopwatch();
        /// <summary>
        /// The manager sets this from its GetVersionSyncActual result before every SynchronizeAsync
        /// call.
        /// </summary>
        public long currentServerVersion;
        private string _entityFriendlyName;
        private bool _ChangesOnly;
        private double _Progress;
        private SyncState _State;
        private Exception _SyncError;


        public SynchronizerBase(Type localType, Type remoteType)
        {
            // Both maps are built lazily on first use, so these lambdas read LocalType and
            // RemoteType only after the constructor has assigned them and after the null checks
            // below have passed.
            _LocalProperties = new Lazy<Dictionary<string, PropertyInfo>>(() => CloneHelper.GetProperties(LocalType));
            _RemoteProperties = new Lazy<Dictionary<string, PropertyInfo>>(() =>
                CloneHelper.GetFilteredProperties(
                    CloneHelper.GetFilteredProperties(
                        LocalType, RemoteType)));

            if (localType == null) { throw new ArgumentNullException(nameof(localType)); }
            if (remoteType == null) { throw new ArgumentNullException(nameof(remoteType)); }
            LocalType = localType;
            RemoteType = remoteType;
            // This is a virtual call from the constructor, so an override runs before the derived
            // constructor body and must not rely on fields that body sets.
            SetFriendlyName();
        }

        public virtual IUnitOfWork UOWBase { get; set; }
        public string EntityName => LocalType.Name;

        public string EntityFriendlyName
        {
            // Falls back to EntityName when no friendly name is set or it is empty.
            get => string.IsNullOrEmpty(_entityFriendlyName) ? EntityName : _entityFriendlyName;
            set => _entityFriendlyName = value;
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

        public double Progress
        {
            get => _Progress;
            set
            {
                // Every assignment raises both PropertyChanged and ProgressChanged, even when the
                // value has not changed.
                _Progress = value;
                OnPropertyChanged();
                OnProgressChanged();
            }
        }

        public SyncState State
        {
            get => _State;
            set
            {
                _State = value;
                // SetState runs before the change notification, so listeners reacting to State
                // already see the matching StatusMessage.
                SetState();
                OnPropertyChanged();
            }
        }

        public Exception SyncError
        {
            get => _SyncError;
            set
            {
                _SyncError = value;
                OnPropertyChanged();
            }
        }

        public SyncMode SyncMode { get; set; }
        /// <summary>
        /// Static, so one setting applies to every synchronizer at once.
        /// </summary>
        public static LogDetailLevel LogDetailLevel { get; set; } = LogDetailLevel.States;
        public int IterationsToProgressStep { get; set; } = 50;
        /// <summary>
        /// Formats the stopwatch time, for example 65.25 seconds as 00:01:05.250.
        /// </summary>
        public string Elapsed => SWatch.Elapsed.ToString(@"hh\:mm\:ss\.fff");
        public Type LocalType { get; }
        public Type RemoteType { get; }
        protected Dictionary<string, PropertyInfo> LocalProperties => _LocalProperties.Value;
        protected Dictionary<string, PropertyInfo> RemoteProperties => _RemoteProperties.Value;
        /// <summary>
        /// Field-name lists that CopyEntity checks. They are virtual, so a subclass can supply its
        /// own lists.
        /// </summary>
        public virtual List<string> FieldsToUpdate => _FieldsToUpdate;
        public virtual List<string> FieldsToNotUpdate => _FieldsToNotUpdate;
        public virtual List<string> FieldsToNotInsert => _FieldsToNotInsert;

        /// <summary>
        /// The base version only throws, so every concrete synchronizer must override it.
        /// </summary>
        public virtual Task SynchronizeAsync()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Walks the local properties and copies each allowed simple-typed value from the remote
        /// object onto the target. A property named empresa is always skipped. Properties that are
        /// not simple types are left untouched.
        /// </summary>
        protected void CopyEntity(object originEntity, object targetEntity, bool inserting)
        {
            // The remote map is indexed by each local property name. Every local simple-typed
            // property that is not skipped must therefore also exist there, or the dictionary
            // indexer throws KeyNotFoundException.
            var originProperties = RemoteProperties;
            foreach (var fieldInfo in LocalProperties.Values.Where(f => f.Name != "empresa"))
            {
                if (string.IsNullOrEmpty(fieldInfo.Name)) { throw new Exception("Propiedad sin nombre"); }

                // On insert, only FieldsToNotInsert excludes fields. On update, FieldsToNotUpdate
                // excludes fields, and a non-empty FieldsToUpdate acts as a whitelist. For
                // example, with FieldsToUpdate = {"Name"}, an update copies only Name, while an
                // insert copies Price as well.
                if (inserting
                        ? FieldsToNotInsert.Contains(fieldInfo.Name)
                        : (FieldsToNotUpdate.Contains(fieldInfo.Name) ||
                           (FieldsToUpdate.Any() && !FieldsToUpdate.Contains(fieldInfo.Name))))
                {
                    continue;
                }

                if (CloneHelper.IsSimpleType(fieldInfo.PropertyType))
                {
                    var valueR = originProperties[fieldInfo.Name].GetValue(originEntity, null);
                    var valueL = fieldInfo.GetValue(targetEntity, null);

                    // The static object.Equals treats two nulls as equal, so the setter runs only
                    // on a real difference. For example, a remote null over a local "x" writes
                    // null.
                    if (!Equals(valueR, valueL))
                    {
                        fieldInfo.SetValue(targetEntity, valueR, null);
                    }
                }
            }
        }

        protected void StartTracking()
        {
            // Resets the counters and restarts timing at the start of a run, so counts from an
            // earlier run do not leak into the messages.
            CountToDelete = 0;
            CountToSave = 0;
            CountFinal = 0;
            SWatch.Restart();
        }

        protected void FinishTracking()
        {
            SWatch.Stop();
        }

        private void SetState()
        {
            // Maps each State to a status text. A value not listed here changes nothing.
            switch (_State)
            {
                case SyncState.None: SetStatus(string.Empty, EntityName); break;
                case SyncState.Starting: SetStatus($"Iniciando...", EntityName); break;
                case SyncState.CheckingVersions: SetStatus($"Validando versiones...", ""); break;
                case SyncState.DeletingAll:
                    // Extra text is added only at StatesAndExtraData, for example " --> 12". At
                    // the other levels it is empty.
                    var extraDataDel = LogDetailLevel == LogDetailLevel.StatesAndExtraData
                        ? " --> " + CountToDelete
                        : string.Empty;
                    SetStatus($"Eliminando datos locales...", extraDataDel);
                    break;
                case SyncState.Downloading: SetStatus($"Descargando datos...", ""); break;
                case SyncState.Synchronizing: SetStatus($"Sincronizando...", ""); break;
                case SyncState.Saving:
                    var extraData = LogDetailLevel == LogDetailLevel.StatesAndExtraData
                        ? " --> " + CountToDelete
                        : string.Empty;
                    SetStatus($"Grabando...", extraData);
                    break;
                case SyncState.Completed:
                    // Produces text such as " --> 40. Elapsed: 00:00:03.120" when extra data is
                    // enabled.
                    var extraDataInc = LogDetailLevel == LogDetailLevel.StatesAndExtraData
                        ? " --> " + CountFinal + ". Elapsed: " + Elapsed
                        : string.Empty;
                    SetStatus($"Completado.", extraDataInc);
                    break;
                case SyncState.SpecialChecks:
                    SetStatus("Chequeos especiales, post sincronización...", "");
                    break;
                case SyncState.Failed:
                    SetStatus("FALLIDO.", "");
                    break;
                case SyncState.WithoutChanges:
                    var extraDataWB = LogDetailLevel == LogDetailLevel.StatesAndExtraData
                        ? " --> " + CountFinal + ". Elapsed: " + Elapsed
                        : string.Empty;
                    SetStatus($"Sin cambios.", extraDataWB);
                    break;
            }
        }

        private void SetStatus(string msg, string extraData = "")
        {
            // StatusMessage receives only the message, while Log receives the message with its
            // extra text appended.
            StatusMessage = msg;
            Log(msg + extraData);
        }

        protected virtual void SetFriendlyName()
        {
        }

        public void Log(string msg)
        {
            // Returns immediately when logging is set to None.
            if (LogDetailLevel == LogDetailLevel.None) { return; }
        }

        /// <summary>
        /// The manager calls this inside its lock after each concurrent run finishes, passing the
        /// overall progress as formatted text.
        /// </summary>
        internal void LogSimultaneousFinish(string globalProg)
        {
            var log = "";
            if (LogDetailLevel != LogDetailLevel.None)
            {
                // Any State other than Completed is labelled as failed here, including
                // WithoutChanges.
                var res = State == SyncState.Completed ? "COMPLETADA." : "FALLIDA   .";

                if (LogDetailLevel == LogDetailLevel.StatesAndExtraData)
                {
                    log +=
                        $"{globalProg}. {res} {Elapsed}.  Eliminar: {CountToDelete}, Grabar: {CountToSave}, Total: {CountFinal}. [{EntityName}].";
                }
                else
                {
                    log += $"{globalProg}. {Elapsed}. [{EntityName}].";
                }
            }
            else
            {
                log = globalProg;
            }
        }


        private List<SyncState> SimultaneousToLog
        {
            get
            {
                if (_SimultaneousStatesToPrint == null)
                {
                    _SimultaneousStatesToPrint = new List<SyncState>();
                    _SimultaneousStatesToPrint.Add(SyncState.Starting);
                    _SimultaneousStatesToPrint.Add(SyncState.Completed);
                    _SimultaneousStatesToPrint.Add(SyncState.SpecialChecks);
                    _SimultaneousStatesToPrint.Add(SyncState.Failed);
                }

                return _SimultaneousStatesToPrint;
            }
        }

        #region PROGRESS CHANGED

        /// <summary>
        /// Raised from the Progress setter on every assignment, with empty event arguments.
        /// </summary>
        public event EventHandler ProgressChanged;

        private void OnProgressChanged()
        {
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
