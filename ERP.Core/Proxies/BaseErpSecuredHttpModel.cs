using Fennetix.Common.WebApi.Client;
using IdentityModel.Client;

namespace ERP.Core
{
    /// <summary>
    /// Client of an ERP web API protected by an identity server: calls carry the bearer token and the
    /// tenant. The identity server of each environment is configured in <see cref="AuthorityUrls"/>
    /// (default: environment variable ERP_IDENTITY_URL_&lt;ENVIRONMENT&gt;, e.g. ERP_IDENTITY_URL_TEST).
    /// </summary>
    public class BaseErpSecuredHttpModel : HttpModelBase
    {
        /// <summary>Identity server (authority) URL by environment.</summary>
        public static Dictionary<ApplicationEnvironment, string> AuthorityUrls { get; } = new Dictionary<ApplicationEnvironment, string>();

        public BaseErpSecuredHttpModel(string serviceUri, ApplicationEnvironment applicationEnvironment, int tenantId, string authToken = null)
            : base(serviceUri)
        {
            ApplicationEnvironment = applicationEnvironment;
            TenantId = tenantId;
            if (!string.IsNullOrEmpty(authToken)) SetToken(authToken);
        }

        public ApplicationEnvironment ApplicationEnvironment { get; }

        public int TenantId { get; }

        public string AccessToken { get; private set; }

        public override HttpClient CreateAndConfigureHttpClient()
        {
            var client = base.CreateAndConfigureHttpClient();
            client.DefaultRequestHeaders.Remove("TenantId");
            client.DefaultRequestHeaders.Add("TenantId", TenantId.ToString());
            if (!string.IsNullOrEmpty(AccessToken)) client.SetBearerToken(AccessToken);
            return client;
        }

        protected void SetToken(string accessToken)
        {
            AccessToken = accessToken;
            if (HC != null) HC.SetBearerToken(accessToken);
        }

        public static string GetAuthorityUrl(ApplicationEnvironment environment)
        {
            if (AuthorityUrls.TryGetValue(environment, out var url) && !string.IsNullOrEmpty(url)) return url;
            url = Environment.GetEnvironmentVariable("ERP_IDENTITY_URL_" + environment.ToString().ToUpperInvariant());
            if (string.IsNullOrEmpty(url)) throw new InvalidOperationException($"No se ha configurado el servidor de identidad del ambiente {environment}.");
            return url;
        }

        /// <summary>
        /// Token of the client (client credentials) from the identity server of the environment; with
        /// user name and password, a password token. The token is kept for the following calls.
        /// </summary>
        /// <exception cref="InvalidOperationException">The identity server refused the request.</exception>
        protected async Task<TokenResponse> GetAuthorizationToken(ApplicationEnvironment environment, string clientId, string clientSecret, string scope, string userName, string password)
        {
            var authority = GetAuthorityUrl(environment).TrimEnd('/');
            using var http = new HttpClient();
            TokenResponse token;
            if (!string.IsNullOrEmpty(userName))
            {
                token = await http.RequestPasswordTokenAsync(new PasswordTokenRequest
                {
                    Address = authority + "/connect/token",
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    Scope = scope,
                    UserName = userName,
                    Password = password,
                });
            }
            else
            {
                token = await http.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
                {
                    Address = authority + "/connect/token",
                    ClientId = clientId,
                    ClientSecret = clientSecret,
                    Scope = scope,
                });
            }
            if (token.IsError) throw new InvalidOperationException($"No se obtuvo el token de acceso: {token.Error} {token.ErrorDescription}".Trim());
            SetToken(token.AccessToken);
            return token;
        }
    }
}
