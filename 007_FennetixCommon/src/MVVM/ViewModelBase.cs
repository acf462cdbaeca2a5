/*
 * A base view model that exposes a messaging service, the last error and loading flags, all
 * bindable through BindableUI. The generic subclass adds a navigation service whose pages are
 * indexed by TPageIndex.
 */
using System;
using Fennetix.Common.Core;
using Fennetix.Common.MVVM.Messaging;
using Fennetix.Common.MVVM.Navigation;

namespace Fennetix.Common.MVVM
{
    public class ViewModelBase: BindableUI
    {
        public IMessagingService Messaging { get; set; }

        private Exception _Err;
        public Exception Err
        {
            get
            {
                return _Err;
            }
            set
            {
                _Err = value;
                OnPropertyChanged("Err");

            }
        }

        private bool _Loading = false;
        public bool IsLoading
        {
            get
            {
                return _Loading;
            }
            set
            {
                // The check means assigning the current value raises no notification. IsLoaded and
                // Err notify on every assignment.
                if (_Loading != value)
                {
                    _Loading = value;
                    OnPropertyChanged("IsLoading");
                }
            }
        }


        private bool _Loaded;
        public bool IsLoaded
        {
            get => _Loaded; set { _Loaded = value; OnPropertyChanged("IsLoaded"); }
        }


    }


    public class ViewModelBase<TPageIndex> : ViewModelBase
    {
        public INavigationServiceBase<TPageIndex> Navigation { get; set; }
    }
}
