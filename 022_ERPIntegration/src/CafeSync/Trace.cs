namespace ERP.Integration.CafeSync
{
    /// <summary>
    /// Error log that LocalSyncs (grupo_synchronizer), cuenta_synchronizer and tmpArticulo_synchronizer write their synchronization failures to as Trace.Error.
    /// The message goes to the trace listeners as an error, as the other synchronizers log theirs.
    /// </summary>
    internal static class Trace
    {
        public static void Error(string message) => System.Diagnostics.Trace.TraceError(message);
    }
}
