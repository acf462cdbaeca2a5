namespace ERP.DAL.Core
{
    /// <summary>Process-wide values set when the first ERP context is opened.</summary>
    public static class GlobalVariablesTemp
    {
        /// <summary>Connection string of the ERP database the application opened.</summary>
        public static string ConnectionString { get; set; }
    }
}
