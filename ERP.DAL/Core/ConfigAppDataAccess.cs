namespace ERP.DAL.Core
{
    /// <summary>
    /// Per-context data access settings: the user and the enterprise the current transactions run
    /// for. Set on a context with ERPContext.SetConfigAppDataAccess; the context reads its
    /// CurrentUser and CurrentTransactionEnterpriseID from here when set.
    /// </summary>
    public class ConfigAppDataAccess
    {
        /// <summary>Enterprise (empresa.id) the transactions of the context belong to.</summary>
        public int CurrentTransactionEnterpriseID { get; set; }

        /// <summary>Login name of the user working through the context.</summary>
        public string CurrentUser { get; set; }

        /// <summary>Version of the application that writes through the context, if known.</summary>
        public string CurrentAppVersion { get; set; }
    }
}
