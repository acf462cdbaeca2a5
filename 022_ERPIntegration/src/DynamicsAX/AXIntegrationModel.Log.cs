namespace ERP.Integration.DynamicsAX
{
    using ERP.Integration.Core;
    using System.Diagnostics;

    public partial class AXIntegrationModel : IntegrationModelBase
    {
        /// <summary>
        /// Log that Get_gscondicion (AXIntegrationModel.BaseTablesAndItemRequests.cs) writes to when the service leaves a table out.
        /// Errors go to the trace listeners, as the other integration models write their log.
        /// </summary>
        private static readonly AxLog _log = new AxLog();

        private sealed class AxLog
        {
            public void Error(string message) => Trace.TraceError(message);
        }
    }
}
