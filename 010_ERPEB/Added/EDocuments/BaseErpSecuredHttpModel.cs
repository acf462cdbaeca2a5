using ERP.Core;
using Fennetix.Common.WebApi.Client;
using Fennetix.EDocuments.Entities.Client;
using Fennetix.EDocuments.Entities.Client.Dian;
using IdentityModel.Client;
using System.Net.Http;

namespace ERP.Core.Proxies;

/// <summary>
/// Base of the ERP's clients for secured web APIs (EDocumentsModel). Written from its callers:
/// the service address, the environment and the tenant are given at construction; before each
/// call the derived model asks GetAuthorizationToken for an access token, which is then carried
/// as the bearer of every later request on the shared HttpClient. The tenant goes out in the
/// "TenantId" header.
/// </summary>
public class BaseErpSecuredHttpModel : HttpModelBase
{
    /// <summary>
    /// Token server (authority) of each environment, e.g. from the host's settings. An
    /// environment with no entry asks the service's own address for its token.
    /// </summary>
    public static Dictionary<ApplicationEnvironment, string> AuthorityUrls { get; } = new();

    /// <summary>Path of the token endpoint under the authority (OAuth2 token endpoint).</summary>
    public static string TokenEndpointPath { get; set; } = "/connect/token";

    public const string TenantHeaderName = "TenantId";

    public ApplicationEnvironment ApplicationEnvironment { get; }
    public int TenantId { get; }
    /// <summary>Token in use; given at construction or obtained by GetAuthorizationToken.</summary>
    public string AuthToken { get; protected set; }

    public BaseErpSecuredHttpModel(string serviceUri, ApplicationEnvironment applicationEnvironment, int tenantId, string authToken = null)
        : base(serviceUri)
    {
        ApplicationEnvironment = applicationEnvironment;
        TenantId = tenantId;
        AuthToken = authToken;
        givenToken = !string.IsNullOrEmpty(authToken);
    }

    private readonly bool givenToken;

    public override HttpClient CreateAndConfigureHttpClient()
    {
        var hc = base.CreateAndConfigureHttpClient();
        hc.DefaultRequestHeaders.Add(TenantHeaderName, TenantId.ToString());
        if (!string.IsNullOrEmpty(AuthToken))
            hc.SetBearerToken(AuthToken);
        return hc;
    }

    /// <summary>
    /// Asks the environment's token server for an access token (client credentials, or the
    /// password grant when a user name is given) and sets it as the bearer of the shared client.
    /// A token given at construction is used as it is, without asking.
    /// </summary>
    protected async Task<TokenResponse> GetAuthorizationToken(ApplicationEnvironment applicationEnvironment, string clientId, string clientSecret, string scope, string userName, string password)
    {
        var hc = GetHttpClient();
        if (givenToken)
            return null;

        if (!AuthorityUrls.TryGetValue(applicationEnvironment, out var authority) || string.IsNullOrEmpty(authority))
            authority = ServiceUri;
        var address = authority.TrimEnd('/') + TokenEndpointPath;

        using var tokenClient = new HttpClient();
        TokenResponse token;
        if (!string.IsNullOrEmpty(userName))
            token = await tokenClient.RequestPasswordTokenAsync(new PasswordTokenRequest
            {
                Address = address, ClientId = clientId, ClientSecret = clientSecret, Scope = scope, UserName = userName, Password = password
            });
        else
            token = await tokenClient.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
            {
                Address = address, ClientId = clientId, ClientSecret = clientSecret, Scope = scope
            });

        if (token.IsError)
            throw new InvalidOperationException($"No se pudo obtener el token de acceso. {token.Error} {token.ErrorDescription}", token.Exception);

        AuthToken = token.AccessToken;
        hc.SetBearerToken(token.AccessToken);
        return token;
    }

    /// <summary>
    /// Sends one invoice or note (any BaseDocument) to the e-documents service and returns its
    /// answer: an Invoice goes to the invoice endpoint and a Note to the note endpoint of its
    /// DocumentType; actionCommand (e.g. "EnviarSetTestData" for the DIAN test set) goes along in
    /// the query string when given.
    /// </summary>
    public virtual async Task<SingleEDocumentResponse> SendIndividualFactus(BaseDocument document, ElectronicInvoicingConnection billingElectronicConnection, string actionCommand = null)
    {
        if (document == null)
            throw new ArgumentNullException(nameof(document));

        string uri = document switch
        {
            Note => "/api/Factus/Dian/SendIndividualNote",
            _ => "/api/Factus/Dian/SendIndividualInvoice",
        };
        if (!string.IsNullOrEmpty(actionCommand))
            uri += "?actionCommand=" + Uri.EscapeDataString(actionCommand);

        await GetAuthorizationToken((ApplicationEnvironment)billingElectronicConnection.Ambiente, "EDocumentsWebApi", "YOUR_CLIENT_SECRET", "EDocumentsWebApi.write", null, null);
        // Posted as the runtime type, so the invoice's or the note's own fields are all sent.
        return await PostAsync<SingleEDocumentResponse>(uri, (object)document);
    }
}
