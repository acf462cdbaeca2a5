namespace ERP.Integration.Core.Constants
{
    /// <summary>
    /// Names of the AX dynamic queries (query builders of the AX query service) that the integration model
    /// names through constants. The others are written as literals beside their requests
    /// (RegionCountrySyncQuery, SMAConditionSyncQuery...), in the same naming.
    /// </summary>
    public static class QueriesName
    {
        public const string SMAServiceOrderLineSyncQuery = "SMAServiceOrderLineSyncQuery";
    }
}
