using System.ComponentModel;
using System.Diagnostics;
using ERP.DAL;
using ERP.DAL.Core;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.MVVM.Messaging;

namespace Pritetra.WelneDor
{
    /// <summary>
    /// The running ERP application (session): connection to the company database, current user,
    /// period, cash-register mode and the messaging service through which business code reports to
    /// the user. The host (desktop client, console, service) sets <see cref="Current"/> at start.
    /// </summary>
    public class ERPApplication
    {
        private static ERPApplication current;

        /// <summary>The application of this process; set by the host with <see cref="Start"/> or directly.</summary>
        public static ERPApplication Current
        {
            get => current ?? throw new InvalidOperationException("La aplicación ERP no se ha iniciado (ERPApplication.Current).");
            set => current = value;
        }

        /// <summary>True once a host has set <see cref="Current"/>.</summary>
        public static bool IsStarted => current != null;

        public ERPApplication(string connectionString, string currentUser = null)
        {
            ConnectionString = connectionString ?? throw new ArgumentNullException(nameof(connectionString));
            CurrentUser = currentUser ?? Environment.UserName;
            CurrentPeriod = DateTime.Today;
            Messaging = new TraceMessagingService();
        }

        /// <summary>Creates the application for the connection and makes it <see cref="Current"/>.</summary>
        public static ERPApplication Start(string connectionString, string currentUser = null)
        {
            Current = new ERPApplication(connectionString, currentUser);
            return Current;
        }

        /// <summary>Connection string of the company (ERP) database.</summary>
        public string ConnectionString { get; }

        /// <summary>Connection string with the credentials of the current user (same database).</summary>
        public string CurrentUserSqlConnectionString
        {
            get => currentUserSqlConnectionString ?? ConnectionString;
            set => currentUserSqlConnectionString = value;
        }
        private string currentUserSqlConnectionString;

        public string CurrentUser { get; set; }

        /// <summary>A date inside the accounting period the user works in.</summary>
        public DateTime CurrentPeriod { get; set; }

        /// <summary>The register works apart from the central database (offline POS).</summary>
        public bool EsCajaIndependiente { get; set; }

        public bool IsDatabaseAzure => ConnectionString.IndexOf(".database.windows.net", StringComparison.OrdinalIgnoreCase) >= 0;

        /// <summary>Company the session works for.</summary>
        public DatosEmpresa DatosEmpresaActual { get; set; } = new DatosEmpresa();

        /// <summary>Default data area of the session (id, name), or null.</summary>
        public Tuple<int?, string> DataAreaDefaultForCurrentSession { get; set; }

        /// <summary>Main window of a desktop host, used to create objects on its thread; null without one.</summary>
        public ISynchronizeInvoke FormularioPrincipal { get; set; }

        /// <summary>How business code reports messages and errors to the user.</summary>
        public IMessagingService Messaging { get; set; }

        /// <summary>A new context on the company database (a host may give its own kind of connection).</summary>
        public virtual ERPContext CreateNewERPContext()
        {
            var context = DCUtil.CreateOC2(ConnectionString);
            if (!string.IsNullOrEmpty(CurrentUser)) context.SetConfigAppDataAccess(new ConfigAppDataAccess { CurrentUser = CurrentUser });
            return context;
        }

        public UnitOfWorkEF CreateNewUnitOfworkWithERPContext() => new UnitOfWorkEF(CreateNewERPContext(), DelegateCreateNewUnitOfworkWithERPContext);

        public IUnitOfWork CreateNewUnitOfwork() => CreateNewUnitOfworkWithERPContext();

        /// <summary>A unit of work on the given context, able to create further independent ones.</summary>
        public UnitOfWorkEF CreateNewUnitOfwork(ERPContext context) => new UnitOfWorkEF(context, DelegateCreateNewUnitOfworkWithERPContext);

        /// <summary>Creates a new unit of work on a new context each call.</summary>
        public Func<UnitOfWorkEF> DelegateCreateNewUnitOfworkWithERPContext => CreateNewUnitOfworkWithERPContext;

        public class DatosEmpresa
        {
            /// <summary>Name of the company database.</summary>
            public string Empresa { get; set; }
        }
    }

    /// <summary>Messaging for hosts without user interface: messages go to the trace listeners.</summary>
    public class TraceMessagingService : IMessagingService
    {
        public bool IsLoadingVisible { get; private set; }

        public void ShowMsgBox(string msg, string title = null, MsgBoxMode style = MsgBoxMode.OK, Action positiveAction = null, Action negativeAction = null)
        {
            Trace.WriteLine(string.IsNullOrEmpty(title) ? msg : $"{title}: {msg}");
            positiveAction?.Invoke();
        }

        public void ShowMsgException(Exception ex, string msg = null, string title = null)
        {
            var text = ex?.Message;
            for (var inner = ex?.InnerException; inner != null; inner = inner.InnerException) text += " " + inner.Message;
            Trace.TraceError($"{title}{(string.IsNullOrEmpty(title) ? "" : ": ")}{msg} {text}".Trim());
        }

        public void ShowMsg(string msg, int miliseconds = 0) => Trace.WriteLine(msg);

        public void ShowDialogList(params Tuple<string, Action>[] elements) => ShowDialogList(null, null, elements);

        public void ShowDialogList(string message, string title, params Tuple<string, Action>[] elements)
        {
            // Without a user to choose, the first option is taken.
            Trace.WriteLine($"{title} {message}".Trim());
            elements?.FirstOrDefault()?.Item2?.Invoke();
        }

        public void ShowLoading(string msg = null)
        {
            IsLoadingVisible = true;
            if (msg != null) Trace.WriteLine(msg);
        }

        public void HideLoading() => IsLoadingVisible = false;

        public void ShowStatus(string message = null)
        {
            if (message != null) Trace.WriteLine(message);
        }
    }
}
