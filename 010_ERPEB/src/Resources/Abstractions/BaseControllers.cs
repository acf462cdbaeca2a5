using ERP.Core.LogFactory;
using ERP.DAL.SP01Context;
using ERP.ServiceHelper.Interfaces.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace ERP.EB.Resources.Abstractions
{
    /// <summary>Addresses and connections of the host, by environment ("ambiente").</summary>
    public interface IResourcesProvider
    {
        /// <summary>Base address of the e-mail REST service.</summary>
        string EcomercioRestServiceEmail { get; }
        /// <summary>Environment used where the route names none.</summary>
        string DefaultAmbiente { get; }
        /// <summary>Connection string of a service's database in an environment (for DNET, of the issuer's company).</summary>
        string GetConnectionString(string service, string ambiente, string rfcEmisor = null);
        /// <summary>Configured address of a service, or the given default.</summary>
        string GetServiceUrl(string name, string defaultUrl);
    }

    /// <summary>
    /// IResourcesProvider on the host's configuration:
    /// Resources:EcomercioRestServiceEmail, Resources:DefaultAmbiente, Resources:Services:{name},
    /// Ambientes:{ambiente}:{service} and Ambientes:{ambiente}:DNET:{rfc} (falling back to
    /// Ambientes:{ambiente}:DNET).
    /// </summary>
    public class ResourcesProvider : IResourcesProvider
    {
        private readonly IConfiguration configuration;

        public ResourcesProvider(IConfiguration configuration)
        {
            this.configuration = configuration;
        }

        public string EcomercioRestServiceEmail => configuration["Resources:EcomercioRestServiceEmail"];
        public string DefaultAmbiente => configuration["Resources:DefaultAmbiente"];

        public string GetConnectionString(string service, string ambiente, string rfcEmisor = null)
        {
            if (string.IsNullOrEmpty(ambiente) || string.IsNullOrEmpty(service))
                throw new ApplicationException("Debe indicar el ambiente y el servicio.");
            string cs = null;
            if (!string.IsNullOrEmpty(rfcEmisor))
                cs = configuration[$"Ambientes:{ambiente}:{service}:{rfcEmisor}"];
            cs ??= configuration[$"Ambientes:{ambiente}:{service}"];
            if (string.IsNullOrEmpty(cs))
                throw new ApplicationException($"El ambiente '{ambiente}' no tiene conexión para '{service}'.");
            return cs;
        }

        public string GetServiceUrl(string name, string defaultUrl) => configuration[$"Resources:Services:{name}"] ?? defaultUrl;
    }

    /// <summary>
    /// Base of the catalogue controllers: the trace, the host's resources, the connections by
    /// environment and the mapping of an operation's outcome to an HTTP status.
    /// Routes are api/[controller]/... unless a controller names its own.
    /// </summary>
    [Route("api/[controller]")]
    public abstract class BaseCatalogoController : ControllerBase
    {
        public const string DNET = "DNET";
        public const string SERVICES = "Services";

        private ILogService log;

        protected BaseCatalogoController(ILogService logService)
        {
            log = logService;
        }

        protected ILogService traceServices => log ??= HttpContext?.RequestServices.GetService<ILogService>();

        protected IResourcesProvider resourcesProvider => HttpContext.RequestServices.GetRequiredService<IResourcesProvider>();

        protected IFacturasCabeceroService facturasCabeceroService => HttpContext.RequestServices.GetRequiredService<IFacturasCabeceroService>();

        /// <summary>Command timeout (seconds) of the connections opened after the call.</summary>
        protected int? CommandTimeoutSeconds { get; private set; }

        protected void TimeOut(int seconds) => CommandTimeoutSeconds = seconds;

        /// <summary>The services database of an environment (disposed with the request).</summary>
        protected ServicesDbContext CreateConnServices(string service, string ambiente)
            => Register(ServicesDbContext.Create(resourcesProvider.GetConnectionString(service, ambiente), HttpContext?.RequestServices, CommandTimeoutSeconds));

        /// <summary>The database of the issuer's company (RFC) in an environment.</summary>
        protected ServicesDbContext CreateConnDNET(string ambiente, string rfcEmisor)
            => Register(ServicesDbContext.Create(resourcesProvider.GetConnectionString(DNET, ambiente, rfcEmisor), HttpContext?.RequestServices, CommandTimeoutSeconds));

        private ServicesDbContext Register(ServicesDbContext ctx)
        {
            HttpContext?.Response.RegisterForDispose(ctx);
            return ctx;
        }

        /// <summary>
        /// Runs the operation: 200 with its result; 404 when it gives nothing; 400 when
        /// failConditionToCheck holds (with the result) or it throws ApplicationException or
        /// ArgumentException (with the message); 500 on any other exception.
        /// </summary>
        protected ActionResult<T> HttpCodeFromOperation<T>(Func<T> op, Func<T, bool> failConditionToCheck = null)
        {
            try
            {
                var resp = op();
                if (resp == null)
                    return NotFound();
                if (failConditionToCheck != null && failConditionToCheck(resp))
                    return BadRequest(resp);
                return Ok(resp);
            }
            catch (Exception ex) when (ex is ApplicationException || ex is ArgumentException)
            {
                traceServices?.TraceError(ex.Message, ex);
                return BadRequest(ex.Message);
            }
            catch (Exception ex)
            {
                traceServices?.TraceError(ex.Message, ex);
                return StatusCode(StatusCodes.Status500InternalServerError, ex.Message);
            }
        }
    }

    /// <summary>
    /// Base of the ERP document controllers: services resolved for an environment, the
    /// guarded run of an operation (WaitFor) and the exports of a connection.
    /// </summary>
    public abstract class ERPBaseController : BaseCatalogoController
    {
        protected ERPBaseController() : base(null) { }

        /// <summary>The host's T, bound to the environment when it works by environment.</summary>
        protected T Service<T>(string ambiente) where T : class
        {
            var svc = HttpContext.RequestServices.GetRequiredService<T>();
            if (svc is IAmbienteService a)
            {
                a.Ambiente = ambiente;
                a.CommandTimeoutSeconds = CommandTimeoutSeconds;
            }
            return svc;
        }

        /// <summary>As Service, for a service that calls a remote API: its address comes from the settings (Resources:Services:{T}) or else the one given.</summary>
        protected T Service3<T>(string url, string ambiente) where T : class
        {
            var svc = Service<T>(ambiente);
            if (svc is IRemoteService r)
                r.BaseUrl = resourcesProvider.GetServiceUrl(typeof(T).Name, url);
            return svc;
        }

        /// <summary>
        /// Runs onExito unless cancan holds. Gives (false, result) when it went through (a task's
        /// result is awaited); (true, ApplicationException "Datos inválidos.") when cancan
        /// holds; (true, exception) when onExito throws TException. Other exceptions go on.
        /// </summary>
        protected async Task<(bool severError, object error)> WaitFor<TException>(Func<bool> cancan, Func<object> onExito) where TException : Exception
        {
            if (cancan())
                return (true, new ApplicationException("Datos inválidos."));
            try
            {
                var result = onExito();
                if (result is Task task)
                {
                    await task;
                    var resultProperty = task.GetType().GetProperty("Result");
                    result = task.GetType().IsGenericType ? resultProperty?.GetValue(task) : null;
                }
                return (false, result);
            }
            catch (TException ex)
            {
                return (true, ex);
            }
        }

        /// <summary>Exports the table of a process from the services database of the environment.</summary>
        protected Task<IActionResult> ExportEvo(string ambiente, string service, string cveCompany, string option, string process, string table, string tunnel, string keyTable)
        {
            try
            {
                Microsoft.EntityFrameworkCore.DbContext conn = CreateConnServices(service, ambiente);
                return ExportEvo(conn, cveCompany, option, process, table, tunnel, "", null, "", keyTable);
            }
            catch (Exception ex)
            {
                traceServices?.TraceError("ExportEvo Export {@exMesagge}", ex.Message);
                return Task.FromResult<IActionResult>(StatusCode(StatusCodes.Status500InternalServerError, ex.Message));
            }
        }

        /// <summary>Exports the table of a process from the connection as CSV (the process's image format from cor_procesos).</summary>
        protected Task<IActionResult> ExportEvo(Microsoft.EntityFrameworkCore.DbContext conn, string cveCompany, string option, string process, string table, string tunnel, string folderFiles, object datosCustom, string format, string keyTable)
            => ExportEvo(conn, cveCompany, option, process, table, tunnel, folderFiles, datosCustom, format, keyTable, 0);

        protected Task<IActionResult> ExportEvo(Microsoft.EntityFrameworkCore.DbContext conn, string cveCompany, string option, string process, string table, string tunnel, string folderFiles, object datosCustom, string format, string keyTable, short nTipoReporte)
        {
            var services = (ServicesDbContext)conn;
            var db = new ERP.DAL.Core.DbContext(services);
            var imageFormat = Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions.AsNoTracking(services.cor_procesos).FirstOrDefault(x => x.CveProceso == process)?.cImage_Format ?? "JPG";
            var export = new ERP.DAL.Core.ExportReportFactory(db, traceServices).Create(imageFormat, string.IsNullOrEmpty(option) ? ERP.Entities.Tools.Constants.SIMPLE : option);
            export.GenerateDocumentFromGrid(cveCompany, process, table, out var documento);
            var result = new ERP.DAL.Core.ExportResult(new ERP.ExportTool.Windows(3.0), traceServices)
                .Result(string.IsNullOrEmpty(format) ? ERP.Constants.DataModel.Constants.CSV : format, documento.TableResult,
                        string.IsNullOrEmpty(tunnel) ? ERP.ResourcesURL.HttpNames.EXPORT_TUNNEL : tunnel, table, documento.Modo, documento.TransactionType, documento.Extension);
            return Task.FromResult(result.GetContent<object>());
        }
    }
}
