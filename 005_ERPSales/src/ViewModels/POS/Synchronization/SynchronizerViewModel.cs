/*
 * Presents one synchronizer as a bindable row. It copies the synchronizer's state and error into
 * its own properties and maps each state to an ARGB color and a symbol. Synchronizer events are
 * marshalled onto the supplied SynchronizationContext before these properties change.
 */
using Fennetix.Common.Core;
using Fennetix.Common.Core.Extensions;
using Fennetix.Common.MVVM;
using Fennetix.Common.Synchronization;
using ERP.Core.Logging;
using System;
using System.ComponentModel;
using System.Threading;

namespace ERP.Sales.ViewModels.POS.Synchronization {
    public class SynchronizerViewModel : ViewModelBase {
        SynchronizerBase Synchro;
        SynchronizationContext Contex;
        public string EntityName => Synchro.EntityName;
        public string EntityFriendlyName => Synchro.EntityFriendlyName;
        string _EntityName;
        SyncState _State;
        string _Symbol;
        /// <summary>
        /// Every assignment, even of the same state, refreshes StatusMessage from the synchronizer,
        /// recomputes Color and Symbol, then notifies.
        /// </summary>
        public SyncState State {
            get {
                return _State;
            }
            set {
                _State = value;
                StatusMessage = Synchro.StatusMessage;
                SetState();
                OnPropertyChanged(nameof(State));
            }
        }
        /// <summary>
        /// ARGB hex value; this green is replaced when the constructor assigns State.
        /// </summary>
        string _Color = "#FF00FF00";
        public string Color {
            get { return _Color; }
            set {
                _Color = value;
                OnPropertyChanged(nameof(Color));
            }
        }
        public string Symbol {
            get { return _Symbol; }
            set {
                _Symbol = value;
                OnPropertyChanged(nameof(Symbol));
            }
        }

        public SynchronizerViewModel(SynchronizerBase synchro, SynchronizationContext contex) {
            Contex = contex;
            Synchro = synchro;
            // State is set before Attach, so the row reflects the synchronizer's current state
            // before it listens for changes.
            State = Synchro.State;
            Attach();
        }

        void Attach() {
            Synchro.PropertyChanged += new PropertyChangedEventHandler(Synchro_PropertyChanged);
            Synchro.ProgressChanged += new EventHandler(Synchro_ProgressChanged);
        }

        /// <summary>
        /// Only State and SyncError are handled; other property changes are ignored.
        /// </summary>
        private void Synchro_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            Contex.InvokeIfRequired(() => {
                switch (e.PropertyName) {
                    case nameof(SynchronizerBase.State):
                        State = Synchro.State;
                        break;
                    case nameof(SynchronizerBase.SyncError):
                        Err = Synchro.SyncError;
                        break;
                }
            });
        }

        /// <summary>
        /// None and Completed clear Symbol, while other states leave whatever Symbol was last set.
        /// Saving uses the Completed hue at alpha 0x66, so it is translucent.
        /// </summary>
        void SetState() {
            switch (State) {
                case SyncState.None:
                    Color = "#FFB8B8B8";
                    Symbol = String.Empty;
                    break;

                case SyncState.Synchronizing:
                    Color = "#FF515151";
                    break;

                case SyncState.Saving:
                    Color = "#66006960";
                    break;

                case SyncState.Completed:
                    Color = "#FF006960";
                    Symbol = String.Empty;
                    break;

                case SyncState.Failed:
                    Color = "#FF7E0000";
                    break;
            }
        }

        void Synchro_ProgressChanged(object sender, EventArgs e) {
        }
    }
}
