using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL.Core
{
    /// <summary>
    /// Session values of the context (current user and enterprise, server clock) as ordinary
    /// properties, so that LINQ-to-Entities lambdas can read them (an expression tree may not hold
    /// an extension property). Their logic is in ERP.DAL (ERPContextExtensions), which fills
    /// SessionHooks when it is loaded; the first read loads it if nothing has yet.
    /// </summary>
    public partial class ERPContext
    {
        /// <summary>Implementations of the session properties, set by ERP.DAL.</summary>
        public static class SessionHooks
        {
            public static Func<ERPContext, string> CurrentUser;
            public static Func<ERPContext, int> CurrentTransactionEnterpriseID;
            public static Func<ERPContext, string> CurrentTransactionStrEnterpriseID;
            public static Func<ERPContext, DateTime> CurrentPeriodLastDay;
            public static Func<ERPContext, DateTime?> ServerDateTime;
            public static Func<ERPContext, int> CurrentUserId;
            public static Func<ERPContext, int> CurrentUserID;
            public static Func<ERPContext, int> CurrentUserRoleId;
            /// <summary>Provider settings the context takes when it is configured.</summary>
            public static Action<DbContextOptionsBuilder> Configuring;
        }

        private static void LoadHooks()
        {
            var extensions = Type.GetType("ERPContextExtensions, ERP.DAL", throwOnError: false);
            if (extensions != null) RuntimeHelpers.RunClassConstructor(extensions.TypeHandle);
        }

        private static Func<ERPContext, T> Hook<T>(Func<Func<ERPContext, T>> hook)
        {
            if (hook() == null)
                LoadHooks();
            return hook() ?? throw new InvalidOperationException("ERP.DAL is not loaded: the session values of the ERP context come from it.");
        }

        /// <summary>The provider settings of ERP.DAL; OnConfiguring calls it.</summary>
        private void OnConfiguringSession(DbContextOptionsBuilder optionsBuilder)
        {
            if (SessionHooks.Configuring == null)
                LoadHooks();
            SessionHooks.Configuring?.Invoke(optionsBuilder);
        }

        public string CurrentUser => Hook(() => SessionHooks.CurrentUser)(this);

        public int CurrentTransactionEnterpriseID => Hook(() => SessionHooks.CurrentTransactionEnterpriseID)(this);

        public string CurrentTransactionStrEnterpriseID => Hook(() => SessionHooks.CurrentTransactionStrEnterpriseID)(this);

        public DateTime CurrentPeriodLastDay => Hook(() => SessionHooks.CurrentPeriodLastDay)(this);

        public DateTime? ServerDateTime => Hook(() => SessionHooks.ServerDateTime)(this);

        public int CurrentUserId => Hook(() => SessionHooks.CurrentUserId)(this);

        public int CurrentUserID => Hook(() => SessionHooks.CurrentUserID)(this);

        public int CurrentUserRoleId => Hook(() => SessionHooks.CurrentUserRoleId)(this);
    }
}
