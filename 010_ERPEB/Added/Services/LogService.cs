using Microsoft.Extensions.Logging;

namespace ERP.Core.LogFactory
{
    /// <summary>Trace of the web API's controllers and services (message templates as Serilog/ILogger take them).</summary>
    public interface ILogService
    {
        void TraceError(string messageTemplate, params object[] args);
        void TraceInformation(string messageTemplate, params object[] args);
    }

    /// <summary>ILogService on the host's logging (Microsoft.Extensions.Logging).</summary>
    public class LogService : ILogService
    {
        private readonly ILogger logger;

        public LogService(ILoggerFactory loggerFactory)
        {
            logger = loggerFactory.CreateLogger("ERP.EB");
        }

        public void TraceError(string messageTemplate, params object[] args)
        {
            // An exception given as argument is logged as the error's exception.
            var ex = args?.OfType<Exception>().FirstOrDefault();
            var rest = args?.Where(a => a is not Exception).ToArray() ?? Array.Empty<object>();
            logger.LogError(ex, messageTemplate, rest);
        }

        public void TraceInformation(string messageTemplate, params object[] args) => logger.LogInformation(messageTemplate, args);
    }
}
