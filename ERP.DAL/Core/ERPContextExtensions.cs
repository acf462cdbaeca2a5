using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using ERP.DAL.Core;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

/// <summary>
/// What the ERP parts use on the ERP context beyond its tables (ERPContext, the model, is in
/// ERP.Entities): the current user and enterprise, the server clock, scalar commands, the
/// document lock, and the stored procedures. C# extension members, declared outside any namespace
/// so that every file that holds an ERPContext sees them. Raw T-SQL is sent as given: on the
/// SQLite stand-in it fails where it is reached.
/// </summary>
public static partial class ERPContextExtensions
{
    public const string SqliteProviderName = "Microsoft.EntityFrameworkCore.Sqlite";
    public const string SqlServerProviderName = "Microsoft.EntityFrameworkCore.SqlServer";

    /// <summary>Settings and caches of one context instance.</summary>
    private sealed class ContextState
    {
        public bool IsLocalPOS;
        public ConfigAppDataAccess AppDataAccessInfo;
        public DateTime? ServerDateTimeBase;
        public Stopwatch ServerDateTimeWatch;
        public int? PrimaryEnterpriseID;
    }

    private static readonly ConditionalWeakTable<ERPContext, ContextState> States = new();

    private static ContextState State(ERPContext dc) => States.GetValue(dc, _ => new ContextState());

    // The session values are ordinary properties of ERPContext (so LINQ lambdas may read them);
    // their logic is here and is handed to the context when this class is first touched.
    static ERPContextExtensions()
    {
        ERPContext.SessionHooks.CurrentUser = dc => dc.Impl_CurrentUser;
        ERPContext.SessionHooks.CurrentTransactionEnterpriseID = dc => dc.Impl_CurrentTransactionEnterpriseID;
        ERPContext.SessionHooks.CurrentTransactionStrEnterpriseID = dc => dc.Impl_CurrentTransactionStrEnterpriseID;
        ERPContext.SessionHooks.CurrentPeriodLastDay = dc => dc.Impl_CurrentPeriodLastDay;
        ERPContext.SessionHooks.ServerDateTime = dc => dc.Impl_ServerDateTime;
        ERPContext.SessionHooks.CurrentUserId = dc => dc.Impl_CurrentUserId;
        ERPContext.SessionHooks.CurrentUserID = dc => dc.Impl_CurrentUserID;
        ERPContext.SessionHooks.CurrentUserRoleId = dc => dc.Impl_CurrentUserRoleId;
        // SQLite takes no part in a System.Transactions scope (TransactionUtil.CrearTransactionScope):
        // on it the work inside such a scope runs in the context's own transactions.
        ERPContext.SessionHooks.Configuring = options =>
        {
            if (options.Options.Extensions.Any(e => e.GetType().Name == "SqliteOptionsExtension"))
                options.ConfigureWarnings(w => w.Ignore(Microsoft.EntityFrameworkCore.Diagnostics.RelationalEventId.AmbientTransactionWarning));
        };
    }

    extension(ERPContext dc)
    {
        /// <summary>True when the context works on the database of an offline point of sale.</summary>
        public bool IsLocalPOS
        {
            get => State(dc).IsLocalPOS;
            set => State(dc).IsLocalPOS = value;
        }

        /// <summary>True when the context runs on the SQLite stand-in instead of SQL Server.</summary>
        public bool IsSqlite => dc.Database.ProviderName == SqliteProviderName;

        public bool IsSqlServer => dc.Database.ProviderName == SqlServerProviderName;

        /// <summary>User and enterprise settings; null until SetConfigAppDataAccess is called.</summary>
        public ConfigAppDataAccess AppDataAccessInfo => State(dc).AppDataAccessInfo;

        public void SetConfigAppDataAccess(ConfigAppDataAccess configAppDataAccess)
        {
            State(dc).AppDataAccessInfo = configAppDataAccess;
        }

        /// <summary>
        /// Login of the current user: the one set in AppDataAccessInfo, else the User ID of the
        /// connection string, else the operating system user (integrated security, SQLite).
        /// </summary>
        internal string Impl_CurrentUser
        {
            get
            {
                if (!string.IsNullOrEmpty(dc.AppDataAccessInfo?.CurrentUser))
                    return dc.AppDataAccessInfo.CurrentUser;
                string userID = GetConnectionUserID(dc);
                return !string.IsNullOrEmpty(userID) ? userID : Environment.UserName;
            }
        }

        /// <summary>Enterprise of the current transactions: the configured one or the primary one.</summary>
        internal int Impl_CurrentTransactionEnterpriseID
        {
            get
            {
                if (dc.AppDataAccessInfo != null && dc.AppDataAccessInfo.CurrentTransactionEnterpriseID != 0)
                    return dc.AppDataAccessInfo.CurrentTransactionEnterpriseID;
                return dc.PrimaryEnterpriseID;
            }
        }

        /// <summary>CurrentTransactionEnterpriseID as text, the form the stored procedures take.</summary>
        internal string Impl_CurrentTransactionStrEnterpriseID => dc.CurrentTransactionEnterpriseID.ToString();

        /// <summary>The first enterprise of the database (lowest empresa.id), read once.</summary>
        public int PrimaryEnterpriseID
        {
            get
            {
                var state = State(dc);
                if (state.PrimaryEnterpriseID == null)
                {
                    state.PrimaryEnterpriseID = dc.empresa.AsNoTracking().OrderBy(e => e.id).Select(e => e.id).FirstOrDefault();
                }
                return state.PrimaryEnterpriseID.Value;
            }
        }

        public string CurrentAppVersion
        {
            get => dc.AppDataAccessInfo?.CurrentAppVersion;
        }

        /// <summary>
        /// Last day of the accounting period of the current enterprise, or of the current month when
        /// the enterprise has no period.
        /// </summary>
        internal DateTime Impl_CurrentPeriodLastDay
        {
            get
            {
                int enterpriseID = dc.CurrentTransactionEnterpriseID;
                var resultPeriodo = dc.empresa.AsNoTracking().Where(e => e.id == enterpriseID && e.periodo != null)
                    .Select(e => new { e.periodo.ano, e.periodo.mes })
                    .FirstOrDefault();
                DateTime first = resultPeriodo != null
                    ? new DateTime(resultPeriodo.ano, resultPeriodo.mes, 1)
                    : new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                return first.AddMonths(1).AddDays(-1);
            }
        }

        /// <summary>Date and time of the database server.</summary>
        internal DateTime? Impl_ServerDateTime => dc.GetDateTime();

        /// <summary>
        /// Database principal id of the current user (SQL Server); on a database without principals
        /// (SQLite) the id of the ERP user (table usuario) of the current login, 0 when it has none.
        /// </summary>
        internal int Impl_CurrentUserId
        {
            get
            {
                if (!dc.IsSqlServer)
                {
                    string login = dc.CurrentUser;
                    return dc.usuario.AsNoTracking().Where(u => u.nombre == login).Select(u => u.id).FirstOrDefault();
                }
                return dc.ExecuteDbCommandScalar<int>("SELECT DATABASE_PRINCIPAL_ID()");
            }
        }

        internal int Impl_CurrentUserID => dc.CurrentUserId;

        /// <summary>
        /// Principal id of the first database role the current user belongs to (SQL Server); a
        /// database without roles (SQLite) has none: 0.
        /// </summary>
        internal int Impl_CurrentUserRoleId => !dc.IsSqlServer ? 0 : dc.ExecuteDbCommandScalar<int>(
            "SELECT TOP 1 m.role_principal_id FROM sys.database_role_members m WHERE m.member_principal_id = DATABASE_PRINCIPAL_ID() ORDER BY m.role_principal_id");

        /// <summary>Current date and time of the database server.</summary>
        public DateTime GetDateTime()
        {
            if (dc.IsSqlite)
                return DateTime.Parse(dc.ExecuteDbCommandScalar<string>("SELECT strftime('%Y-%m-%d %H:%M:%f','now','localtime')"), System.Globalization.CultureInfo.InvariantCulture);
            return dc.ExecuteDbCommandScalar<DateTime>("SELECT GETDATE()");
        }

        /// <summary>Current date of the database server (its time part included, as GETDATE gives it).</summary>
        public DateTime GetDate()
        {
            return dc.GetDateTime();
        }

        /// <summary>
        /// Server time read once per context plus the time elapsed since then, so one server read
        /// gives rising timestamps. A negative value is added as milliseconds (a stamp just before
        /// now); a positive value first waits that many milliseconds, so the next stamp is later.
        /// </summary>
        public DateTime GetDateTimeWithElapsedTime(int milliseconds = 0)
        {
            var state = State(dc);
            if (state.ServerDateTimeBase == null)
            {
                state.ServerDateTimeBase = dc.GetDateTime();
                state.ServerDateTimeWatch = Stopwatch.StartNew();
            }

            if (milliseconds > 0)
            {
                Thread.Sleep(milliseconds);
            }

            DateTime now = state.ServerDateTimeBase.Value.AddMilliseconds(state.ServerDateTimeWatch.Elapsed.TotalMilliseconds);
            return milliseconds < 0 ? now.AddMilliseconds(milliseconds) : now;
        }

        /// <summary>
        /// Runs a scalar command on the context's connection (inside its transaction if any).
        /// DbParameter values are passed as they are; other values become @p0, @p1 ...
        /// </summary>
        public T ExecuteDbCommandScalar<T>(string sqlCommand, params object[] parameters)
        {
            var connection = dc.Database.GetDbConnection();
            bool shouldClose = false;
            try
            {
                using var cmd = CreateCommand(dc, sqlCommand, parameters);
                if (connection.State == ConnectionState.Closed)
                {
                    connection.Open();
                    shouldClose = true;
                }
                return ConvertScalar<T>(cmd.ExecuteScalar());
            }
            finally
            {
                if (shouldClose)
                    connection.Close();
            }
        }

        public async Task<T> ExecuteDbCommandScalarAsync<T>(string sqlCommand, params object[] parameters)
        {
            var connection = dc.Database.GetDbConnection();
            bool shouldClose = false;
            try
            {
                using var cmd = CreateCommand(dc, sqlCommand, parameters);
                if (connection.State == ConnectionState.Closed)
                {
                    await connection.OpenAsync();
                    shouldClose = true;
                }
                return ConvertScalar<T>(await cmd.ExecuteScalarAsync());
            }
            finally
            {
                if (shouldClose)
                    await connection.CloseAsync();
            }
        }

        /// <summary>Current change tracking version of the database (SQL Server change tracking).</summary>
        public long GetChangeTrackingCurrentVersion()
        {
            return dc.ExecuteDbCommandScalar<long>("SELECT CHANGE_TRACKING_CURRENT_VERSION()");
        }

        /// <summary>
        /// Takes the application lock that serialises document writes, owned by the current
        /// transaction: exclusive when <paramref name="exclusive"/> is true, shared otherwise.
        /// Returns false when the lock could not be granted. On SQLite the write transaction
        /// already locks the whole database, so nothing more is needed.
        /// </summary>
        public bool GetLockIndicator(bool exclusive = false)
        {
            if (!dc.IsSqlServer)
                return true;
            int result = dc.ExecuteDbCommandScalar<int>(LockIndicatorSql, LockIndicatorParameters(dc, exclusive));
            return result >= 0;
        }

        public async Task<bool> GetLockIndicatorAsync(bool exclusive = false)
        {
            if (!dc.IsSqlServer)
                return true;
            int result = await dc.ExecuteDbCommandScalarAsync<int>(LockIndicatorSql, LockIndicatorParameters(dc, exclusive));
            return result >= 0;
        }

        /// <summary>
        /// True when the current user is a member of the database role named after the permission
        /// (a member of that role is denied the operation).
        /// </summary>
        public bool CurrentUserIsMemberRoleDenied(Enum rolePermiso, bool showMessage = true)
        {
            return dc.CurrentUserIsMember(rolePermiso.ToString());
        }

        /// <summary>
        /// True when the current user is a member of the database role (IS_ROLEMEMBER). A database
        /// without roles (SQLite) has no members.
        /// </summary>
        public bool CurrentUserIsMember(string roleName)
        {
            if (!dc.IsSqlServer)
                return false;
            int? result = dc.ExecuteDbCommandScalar<int?>("SELECT IS_ROLEMEMBER(@role)", dc.CreateParameter("@role", roleName));
            return result == 1;
        }

        public async Task<bool> CurrentUserIsMemberAsync(string roleName)
        {
            if (!dc.IsSqlServer)
                return false;
            int? result = await dc.ExecuteDbCommandScalarAsync<int?>("SELECT IS_ROLEMEMBER(@role)", dc.CreateParameter("@role", roleName));
            return result == 1;
        }

        /// <summary>The table of an entity type, for querying or adding.</summary>
        public DbSet<TEntity> GetTable<TEntity>() where TEntity : class
        {
            return dc.Set<TEntity>();
        }

        /// <summary>
        /// Stops tracking a document and, as asked, its lines (itart), payments (itfpago),
        /// accounting (itcontab), inventory (itinvent) and workflow (flujodoc) rows, so the next
        /// read loads them fresh from the database.
        /// </summary>
        public void DetachDocumento(int documentID, bool detachItarts = true, bool detachItfpagos = true,
            bool detachItcontabs = true, bool detachItinvents = true, bool detachFlujodocs = true)
        {
            var selected = new List<string>();
            if (detachItarts) selected.Add("itart");
            if (detachItfpagos) selected.Add("itfpago");
            if (detachItcontabs) selected.Add("itcontab");
            if (detachItinvents) selected.Add("itinvent");
            if (detachFlujodocs) selected.Add("flujodoc");

            foreach (EntityEntry entry in dc.ChangeTracker.Entries().ToList())
            {
                string typeName = entry.Metadata.ClrType.Name;
                if (typeName == "documento")
                {
                    if (Equals(entry.Property("id").CurrentValue, documentID))
                        entry.State = EntityState.Detached;
                }
                else if (selected.Contains(typeName))
                {
                    var prop = entry.Metadata.FindProperty("documentID");
                    if (prop != null && Equals(entry.Property("documentID").CurrentValue, documentID))
                        entry.State = EntityState.Detached;
                }
            }
        }

        public void DetachDocumento(ERP.Entities.documento doc, bool detachItarts = true, bool detachItfpagos = true,
            bool detachItcontabs = true, bool detachItinvents = true, bool detachFlujodocs = true)
        {
            if (doc == null)
                return;
            dc.DetachDocumento(doc.id, detachItarts, detachItfpagos, detachItcontabs, detachItinvents, detachFlujodocs);
            var entry = dc.Entry(doc);
            if (entry.State != EntityState.Detached)
                entry.State = EntityState.Detached;
        }

        /// <summary>
        /// A second context on this context's connection and transaction, with the same settings,
        /// for writes that must not carry this context's pending changes.
        /// </summary>
        public ERPContext CreateContextOnSameConnection()
        {
            var connection = dc.Database.GetDbConnection();
            var builder = new DbContextOptionsBuilder<ERPContext>();
            if (dc.IsSqlite)
                builder.UseSqlite(connection);
            else
                builder.UseSqlServer(connection);
            var other = new ERPContext(builder.Options);
            other.IsLocalPOS = dc.IsLocalPOS;
            other.SetConfigAppDataAccess(dc.AppDataAccessInfo);
            if (dc.Database.CurrentTransaction != null)
                other.Database.UseTransaction(Microsoft.EntityFrameworkCore.Storage.DbContextTransactionExtensions.GetDbTransaction(dc.Database.CurrentTransaction));
            return other;
        }

        /// <summary>A parameter of the context's provider; null becomes DBNull.</summary>
        public DbParameter CreateParameter(string name, object value)
        {
            using var cmd = dc.Database.GetDbConnection().CreateCommand();
            var p = cmd.CreateParameter();
            p.ParameterName = name;
            p.Value = value ?? DBNull.Value;
            return p;
        }
    }

    private const string LockIndicatorSql =
        "DECLARE @r int; EXEC @r = sp_getapplock @Resource = @resource, @LockMode = @mode, @LockOwner = 'Transaction'; SELECT @r";

    private static object[] LockIndicatorParameters(ERPContext dc, bool exclusive)
    {
        return new object[]
        {
            dc.CreateParameter("@resource", "ERPLockIndicator"),
            dc.CreateParameter("@mode", exclusive ? "Exclusive" : "Shared")
        };
    }

    private static DbCommand CreateCommand(ERPContext dc, string sqlCommand, object[] parameters)
    {
        var connection = dc.Database.GetDbConnection();
        var cmd = connection.CreateCommand();
        cmd.CommandText = sqlCommand;
        cmd.CommandTimeout = dc.Database.GetCommandTimeout() ?? 30;
        if (dc.Database.CurrentTransaction != null)
            cmd.Transaction = Microsoft.EntityFrameworkCore.Storage.DbContextTransactionExtensions.GetDbTransaction(dc.Database.CurrentTransaction);
        if (parameters != null)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i] is DbParameter dbp)
                {
                    // a parameter built for another provider is copied into this one
                    var own = cmd.CreateParameter();
                    own.ParameterName = dbp.ParameterName;
                    own.Value = dbp.Value ?? DBNull.Value;
                    own.Direction = dbp.Direction;
                    cmd.Parameters.Add(own);
                }
                else
                {
                    var p = cmd.CreateParameter();
                    p.ParameterName = $"@p{i}";
                    p.Value = parameters[i] ?? DBNull.Value;
                    cmd.Parameters.Add(p);
                }
            }
        }
        return cmd;
    }

    private static T ConvertScalar<T>(object result)
    {
        if (result == null || result is DBNull)
            return default;
        if (result is T t)
            return t;
        Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (target == typeof(DateTime) && result is string s)
            return (T)(object)DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
        return (T)Convert.ChangeType(result, target, System.Globalization.CultureInfo.InvariantCulture);
    }

    private static string GetConnectionUserID(ERPContext dc)
    {
        try
        {
            if (!dc.IsSqlServer)
                return null;
            var builder = new SqlConnectionStringBuilder(dc.Database.GetConnectionString());
            return builder.UserID;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }
}
