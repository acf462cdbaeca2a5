using System.Security.Claims;
using System.Text.Encodings.Web;
using ERP.Core.LogFactory;
using ERP.DAL.SP01Context;
using ERP.EB.Resources.Abstractions;
using ERP.ServiceHelper.Documents.v20.Interfaces;
using ERP.ServiceHelper.Interfaces.Services;
using ERP.ServiceHelper.Services;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace ERP.EB.Host;

/// <summary>
/// The web host of 010's controllers: ASP.NET Core with the controllers of ERP.EB, the services
/// they are handed, an API-key authentication for [Authorize] and the routes mapped.
/// Settings: appsettings.json (Urls, Resources, Ambientes, Security:ApiKeys).
/// </summary>
public static class ErpEbHost
{
    public static WebApplication Build(string[] args, Action<IConfigurationBuilder> configure = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        configure?.Invoke(builder.Configuration);

        // Token servers of the e-documents API by environment (EDocuments:Authority:Production|Test).
        foreach (var env in Enum.GetValues<ERP.Core.ApplicationEnvironment>())
            if (builder.Configuration[$"EDocuments:Authority:{env}"] is { Length: > 0 } authority)
                ERP.Core.BaseErpSecuredHttpModel.AuthorityUrls[env] = authority;

        builder.Services.AddControllers().AddApplicationPart(typeof(ERP.EB.Controllers.FacturasCabeceroController).Assembly);
        builder.Services.AddHttpContextAccessor();
        builder.Services.AddAuthentication(ApiKeyAuthenticationHandler.SchemeName)
            .AddScheme<AuthenticationSchemeOptions, ApiKeyAuthenticationHandler>(ApiKeyAuthenticationHandler.SchemeName, null);
        builder.Services.AddAuthorization();

        builder.Services.AddSingleton<IResourcesProvider, ResourcesProvider>();
        builder.Services.AddSingleton<ILogService>(new LogService(builder.Configuration["Logging:Folder"]));

        // Services database of the default environment, opened on first use within the request.
        builder.Services.AddScoped(sp => DefaultServicesConnection.Open(sp));
        builder.Services.AddScoped(sp => new ERP.DAL.Core.DbContext(() => sp.GetRequiredService<ServicesDbContext>()));
        builder.Services.AddScoped<IFacturasCabeceroService, FacturasCabeceroService>();
        builder.Services.AddScoped<IConfigService, ConfigService>();
        builder.Services.AddScoped<IAutorizacionesItemsService, AutorizacionesItemsService>();
        builder.Services.AddScoped<IAutoentregasService, AutoentregasService>();
        builder.Services.AddScoped<IPacSecretService, PacSecretService>();
        builder.Services.AddScoped<IServiceSalesDocument, SalesDocumentService>();
        builder.Services.AddScoped<IServiceDocument, ServiceDocument>();
        // The factoring service works on the issuer's company database: the route's environment
        // and the cRFCEmisor header pick the connection, opened on first use.
        builder.Services.AddScoped<IServiceFactorizajeMovimientos>(sp =>
        {
            var http = sp.GetRequiredService<IHttpContextAccessor>().HttpContext;
            return new FactorizajeMovimientosService(() =>
            {
                var ambiente = http?.GetRouteValue("ambiente") as string;
                var rfc = http?.Request.Headers["cRFCEmisor"].FirstOrDefault();
                var ctx = ServicesDbContext.Create(sp.GetRequiredService<IResourcesProvider>().GetConnectionString(BaseCatalogoController.DNET, ambiente, rfc), sp);
                http?.Response.RegisterForDispose(ctx);
                return ctx;
            });
        });

        var app = builder.Build();
        app.UseAuthentication();
        app.UseAuthorization();
        app.MapControllers();
        return app;
    }
}

/// <summary>
/// Authenticates a request by its X-Api-Key header against Security:ApiKeys (name = key);
/// the key's name becomes the user's name.
/// </summary>
public class ApiKeyAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
{
    public const string SchemeName = "ApiKey";
    public const string HeaderName = "X-Api-Key";
    private readonly IConfiguration configuration;

    public ApiKeyAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
        : base(options, logger, encoder)
    {
        this.configuration = configuration;
    }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        if (!Request.Headers.TryGetValue(HeaderName, out var given) || string.IsNullOrEmpty(given))
            return Task.FromResult(AuthenticateResult.NoResult());
        var match = configuration.GetSection("Security:ApiKeys").GetChildren()
            .FirstOrDefault(k => !string.IsNullOrEmpty(k.Value) && System.Security.Cryptography.CryptographicOperations.FixedTimeEquals(
                System.Text.Encoding.UTF8.GetBytes(k.Value), System.Text.Encoding.UTF8.GetBytes(given.ToString())));
        if (match == null)
            return Task.FromResult(AuthenticateResult.Fail("Clave de API no válida."));
        var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, match.Key) }, SchemeName);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), SchemeName)));
    }
}
