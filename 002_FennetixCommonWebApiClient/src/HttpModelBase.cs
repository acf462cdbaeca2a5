/*
 * Base client for calling a JSON web API over a cached HttpClient, optionally authenticated with a
 * bearer token from an IdentityModel token request. The constructors fix the service address and
 * the token settings, and GetHttpClient lazily builds the client from ServiceUri and
 * EnableCompression. Every public Get, Post, Put and Delete call, sync or async, ends up in
 * InvokeApiAsync<T>. That method attaches a fresh token when a TokenRequest is set and sends the
 * request. A failed response becomes a ServiceException whose Data carries the raw body; otherwise
 * the body is deserialized into T or the response itself is returned.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IdentityModel.Client;
using Fennetix.Common.Core.Http;
using System.Text;
using Fennetix.Common.WebApi.Client.Exceptions;
using System.Net;
using System.Linq;

namespace Fennetix.Common.WebApi.Client
{
	public class HttpModelBase
	{
		#region Constructors

		/// <summary>
		/// Address-only client: no token is used, and the HttpClient is built on first use.
		/// </summary>
		public HttpModelBase(string serviceUri) : this(null, null, null, serviceUri)
		{ }


		public HttpModelBase(HttpClient httpClient, string serviceUri = null) : this(null, null, httpClient, serviceUri)
		{ }

		public HttpModelBase(TokenRequest tokenRequest, string authorityServerUrl, HttpClient httpClient = null, string serviceUri = null)
		{
			HC = httpClient;

			TokenRequest = tokenRequest;
			AuthorityServerUrl = authorityServerUrl;
			// Token settings come in pairs: supplying one without the other throws before any
			// request is made.
			if (tokenRequest == null && !string.IsNullOrEmpty(authorityServerUrl))
			{
				throw new ArgumentNullException(nameof(tokenRequest), "Debe especificar un tokenRequest diferente de null");
			}
			else if (string.IsNullOrEmpty(authorityServerUrl) && tokenRequest != null)
			{
				throw new ArgumentNullException(nameof(authorityServerUrl), "Debe especificar un authorityServerUrl para usarlo con el token");
			}

			// An explicit serviceUri wins; otherwise the supplied client's BaseAddress is used, so
			// new HttpModelBase(client) works when client.BaseAddress is set.
			serviceUri ??= HC?.BaseAddress?.AbsoluteUri;

			ValidateAndSetServiceUri(serviceUri);
		}

		/// <summary>
		/// Throws ArgumentNullException for null or empty input; the string is not parsed here, so
		/// a malformed address only fails when a client is built from it.
		/// </summary>
		private void ValidateAndSetServiceUri(string serviceUri)
		{
			if (string.IsNullOrEmpty(serviceUri))
				throw new ArgumentNullException(nameof(serviceUri));

			ServiceUri = serviceUri;
		}

		#endregion
		#region Members
		public string ServiceUri { get; set; }
		/// <summary>
		/// Read only when a client is created, so it must be set before the first GetHttpClient
		/// call or be followed by RecreateHttpClient.
		/// </summary>
		protected bool EnableCompression { get; set; }
		internal TokenRequest TokenRequest;
		internal string AuthorityServerUrl;

		/// <summary>
		/// Shared by every call on this instance; a client passed in is used as is, without the
		/// Accept header or compression setup of CreateAndConfigureHttpClient.
		/// </summary>
		public HttpClient HC { get; set; }

		#endregion Members

		/// <summary>
		/// Overridable factory; with compression on, the handler decompresses gzip and deflate
		/// responses and the Accept-Encoding headers ask the server for them.
		/// </summary>
		public virtual HttpClient CreateAndConfigureHttpClient()
		{
			HttpClient client;
			if (EnableCompression)
			{
				//deflate|gzip
				HttpClientHandler httpClientHandler = new HttpClientHandler
				{
					AutomaticDecompression = System.Net.DecompressionMethods.Deflate
						   | System.Net.DecompressionMethods.GZip
				};
				client = new HttpClient(httpClientHandler);
				client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
				client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
			}
			else
			{
				client = new HttpClient();
			}

			// Relative URIs passed to the call methods resolve against this base address, and only
			// JSON is accepted.
			client.BaseAddress = new Uri(ServiceUri);
			client.DefaultRequestHeaders.Accept.Clear();
			client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
			return client;
		}

		public virtual HttpClient GetHttpClient()
		{
			// Builds the client once and reuses it; later changes to ServiceUri do not reach a
			// client that is already built.
			HC ??= CreateAndConfigureHttpClient();
			return HC;
		}

		/// <summary>
		/// Drops the cached client and builds a new one from the current ServiceUri and
		/// EnableCompression.
		/// </summary>
		public HttpClient RecreateHttpClient()
		{
			HC = null;
			var hc = GetHttpClient();
			return hc;
		}

		/// <summary>
		/// Resolves the token endpoint from the authority's discovery document, then calls the
		/// IdentityModel request method matching the request's runtime type; any other type goes
		/// through the generic RequestTokenAsync. Discovery or token errors become
		/// InvalidOperationException.
		/// </summary>
		private async Task<TokenResponse> GetAccessToken()
		{
			// A short-lived client separate from HC, so the service's base address and headers do
			// not apply to the identity server calls.
			using var identityServerClient = new HttpClient();
			var discovery = await identityServerClient.GetDiscoveryDocumentAsync(AuthorityServerUrl).ConfigureAwait(false);

			if (discovery.IsError)
			{
				throw new InvalidOperationException("No se pudo descubrir la URL de seguridad.", discovery.Exception);
			}
			// Mutates the TokenRequest held by this instance, so the discovered endpoint
			// overwrites any Address the caller set.
			TokenRequest.Address = discovery.TokenEndpoint;

			TokenResponse tokenResponse = null;

			if (TokenRequest is AuthorizationCodeTokenRequest authorizationCodeToken)
				tokenResponse = await identityServerClient.RequestAuthorizationCodeTokenAsync(authorizationCodeToken).ConfigureAwait(false);
			else if (TokenRequest is ClientCredentialsTokenRequest clientCredentialsToken)
				tokenResponse = await identityServerClient.RequestClientCredentialsTokenAsync(clientCredentialsToken).ConfigureAwait(false);
			else if (TokenRequest is PasswordTokenRequest passwordToken)
				tokenResponse = await identityServerClient.RequestPasswordTokenAsync(passwordToken).ConfigureAwait(false);
			else if (TokenRequest is DeviceTokenRequest deviceToken)
				tokenResponse = await identityServerClient.RequestDeviceTokenAsync(deviceToken).ConfigureAwait(false);
			else
				tokenResponse = await identityServerClient.RequestTokenAsync(TokenRequest).ConfigureAwait(false);

			if (tokenResponse.IsError)
			{
				throw new InvalidOperationException($"No se pudo obtener el token de acceso. {tokenResponse.ErrorDescription}", tokenResponse.Exception);
			}

			return tokenResponse;
		}


		#region Calls

		/// <summary>
		/// Blocks on GetAsync&lt;T&gt;; a failure comes out as an AggregateException wrapping the
		/// ServiceException or other error.
		/// </summary>
		public T Get<T>(string uri)
		{
			var task = GetAsync<T>(uri);
			task.Wait();
			return task.Result;
		}

		/// <summary>
		/// Retrieves information from the service, expects Json response
		/// </summary>
		public Task<T> GetAsync<T>(string uri)
		{
			return InvokeApiAsync<T>(uri);
		}

		/// <summary>
		/// Invokes the service for Json content
		/// </summary>
		public void Post(string uri, object content)
		{
			// Same blocking pattern; the HttpResponseMessage returned by PostAsync is discarded.
			var task = PostAsync(uri, content);
			task.Wait();
		}

		public T Post<T>(string uri, object content)
		{
			var task = PostAsync<T>(uri, content);
			task.Wait();
			return task.Result;
		}

		/// <summary>
		/// Invokes the service for Json content
		/// </summary>
		public Task<HttpResponseMessage> PostAsync(string uri, object content)
		{
			// Routes through the HttpResponseMessage overload, so the raw response comes back
			// undisposed and the caller owns it.
			return InvokeApiAsync(uri, HttpMethod.Post, content);
		}

		/// <summary>
		/// Invokes the service for Json content
		/// </summary>
		public Task<T> PostAsync<T>(string uri, object content = null)
		{
			return InvokeApiAsync<T>(uri, HttpMethod.Post, content);
		}

		/// <summary>
		/// Invokes the service for Json content
		/// </summary>
		public Task<T> PostSecureApiAsync<T>(string uri, object content = null)
		{
			// Sends exactly what PostAsync<T> sends; the bearer token is added by
			// InvokeApiAsync<T> whenever TokenRequest is set, not by this method.
			return InvokeApiAsync<T>(uri, HttpMethod.Post, content);
		}

		public void Put(string uri, object content)
		{
			PutAsync(uri, content).Wait();
		}


		/// <summary>
		/// Invokes the service for Json content
		/// </summary>
		public Task PutAsync(string uri, object content)
		{
			// Returned as a plain Task, so the response message produced underneath is not
			// exposed.
			return InvokeApiAsync(uri, HttpMethod.Put, content);
		}

		public void Delete(string uri, object content)
		{
			DeleteAsync(uri, content).Wait();
		}

		public Task DeleteAsync(string uri, object content)
		{
			// Any content is sent as a JSON body on the DELETE request.
			return InvokeApiAsync(uri, HttpMethod.Delete, content);
		}

		#endregion


		#region private


		protected Task<HttpResponseMessage> InvokeApiAsync(string uri, HttpMethod method = null, object content = null)
		{
			// Passing HttpResponseMessage as T makes InvokeApiAsync<T> return the response instead
			// of deserializing it.
			return InvokeApiAsync<HttpResponseMessage>(uri, method, content);
		}

		/// <summary>
		/// Creates a request and sends it to the service, the content is sent as JSON
		/// </summary>
		protected async Task<T> InvokeApiAsync<T>(string uri, HttpMethod method = null, object content = null)
		{
			// This local shadows the HC property but refers to the same cached client.
			var HC = GetHttpClient();

			// Each call runs discovery and a token request anew, then stores the token in the
			// shared client's default Authorization header, where it stays for later calls.
			if (TokenRequest != null)
			{
				//Obtener TOKEN
				var tokenResponse = await GetAccessToken().ConfigureAwait(false);
				if (tokenResponse != null)
				{
					if (!string.IsNullOrEmpty(tokenResponse.AccessToken))
					{
						HC.SetBearerToken(tokenResponse.AccessToken);
					}
				}
			}



			// A null method means GET, and GET ignores content.
			method ??= HttpMethod.Get;

			HttpResponseMessage response;
			if (method == HttpMethod.Get)
			{
				response = await HC.GetAsync(uri).ConfigureAwait(false);
			}
			else if (method == HttpMethod.Post)
			{
				// The static flag picks the body format for every instance: the JSON formatter
				// extensions by default, or Newtonsoft text in UTF-8 when it is true.
				if (!TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
				{
					var aaa = JsonConvert.SerializeObject(content);
					response = await HC.PostAsJsonAsync(uri, content).ConfigureAwait(false);
				}
				else
				{
					var stringContent = GetStringContent(content);
					response = await HC.PostAsync(uri, stringContent).ConfigureAwait(false);
				}
			}
			else if (method == HttpMethod.Put)
			{
				if (!TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
				{
					response = await HC.PutAsJsonAsync(uri, content).ConfigureAwait(false);
				}
				else
				{
					var stringContent = GetStringContent(content);
					response = await HC.PutAsync(uri, stringContent).ConfigureAwait(false);
				}
			}
			else if (method == HttpMethod.Delete)
			{
				// HttpClient has no DELETE helper that takes a body, so the request is built by
				// hand; null content sends no body.
				response = await HC.SendAsync(new HttpRequestMessage(HttpMethod.Delete, uri) { Content = content != null ? GetStringContent(content) : null }).ConfigureAwait(false);
			}
			else
			{
				// Any method other than GET, POST, PUT or DELETE, for example PATCH, fails before
				// anything is sent.
				throw new ServiceException(new Core.Http.Error { Code = "UndefinedHttpMethod", Message = "No se indicó un HttpMethod adecuado para realizar la petición." });
			}

			if (!response.IsSuccessStatusCode)
			{
				// A body in the service's own ErrorResponse shape wins; status-based errors are
				// built only when it is absent or carries no Error.
				var errorResponse = await ConvertErrorResponseAsync(response).ConfigureAwait(false);
				Error error;
				// Reading the body again works because the default completion option buffers the
				// whole response.
				var contentResp = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
				if (errorResponse == null || errorResponse.Error == null)
				{
					if (response.StatusCode == HttpStatusCode.NotFound)
					{
						// A 404 gets Code "404 NotFound", the body as Message or "Not found: "
						// plus the URI when the body is empty, and the URI as Target.
						error = new Error { Code = string.Format("{0} {1}", (int)HttpStatusCode.NotFound, HttpStatusCode.NotFound), Message = contentResp };
						if (string.IsNullOrEmpty(error.Message))
						{
							error.Message = "Not found: " + uri;
						}
						error.Target = uri ?? "";
					}
					else if (response.Content.Headers.ContentType?.MediaType == "application/problem+json")
					{
						// Each entry of the errors map becomes one ErrorDetail per message:
						// {"Name":["a","b"]} yields two details with Code "Name". Message then
						// becomes "UnexpectedExceptionResponse", and a non-empty detail field
						// replaces it last.
						error = new Error { Code = string.Format("{0} {1}", (int)response.StatusCode, response.StatusCode), Message = contentResp };
						if (!string.IsNullOrEmpty(contentResp))
						{
							var problem = Newtonsoft.Json.JsonConvert.DeserializeObject<ProblemDetailsWithErrors>(contentResp);

							if (problem?.Errors != null && problem.Errors.Any())
							{
								var details = new List<ErrorDetail>();
								foreach (var item in problem.Errors)
								{
									details.AddRange(item.Value.Select(t => new ErrorDetail() { Code = item.Key, Message = t }));
								}
								error.Details = details;
								if (error.Details.Any())
								{
									error.Message = "UnexpectedExceptionResponse";
								}
							}

							if (!string.IsNullOrEmpty(problem.Detail))
							{
								error.Message = problem.Detail;
							}
						}
					}
					else
					{
						// Any other failure keeps the raw body as Message; for example, a 500 gets
						// Code "500 InternalServerError".
						error = new Error { Code = string.Format("{0} {1}", (int)response.StatusCode, response.StatusCode), Message = contentResp };
					}
				}
				else
				{
					error = errorResponse.Error;
				}
				// Thrown and caught at once so the raw body can be added to Data before the
				// exception leaves; callers read it with GetExceptionResponseContent.
				try
				{
					throw new ServiceException(error, response.Headers, response.StatusCode);
				}
				catch (ServiceException ex)
				{
					ex.Data.Add(ResponseContent_Key, contentResp);
					throw;
				}
			}

			T result = default;

			// The response is returned as is and the caller must dispose it; for other types it is
			// disposed after reading.
			if (typeof(T) == typeof(HttpResponseMessage))
			{
				return (T)(object)response;
			}

			// Same static flag as for sending: ReadAsAsync from the formatting extensions, or
			// Newtonsoft over the body text.
			if (!TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
			{
				result = await response.Content.ReadAsAsync<T>().ConfigureAwait(false);
			}
			else
			{
				result = JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
			}
			response.Dispose();

			return result;
		}

		public const string ResponseContent_Key = "ResponseContent_Key";
		/// <summary>
		/// Works on the exception itself; with the blocking wrappers, the ServiceException must
		/// first be taken out of the AggregateException.
		/// </summary>
		public static bool ExceptionHasResponseContent(Exception ex)
		{
			return ex.Data.Contains(ResponseContent_Key);
		}
		/// <summary>
		/// Returns null when the key is absent.
		/// </summary>
		public static string GetExceptionResponseContent(Exception ex)
		{
			if (ex.Data.Contains(ResponseContent_Key))
			{
				return Convert.ToString(ex.Data[ResponseContent_Key]);
			}
			return null;
		}

		/// <summary>
		/// Any read or parse failure yields null, so a non-JSON error body falls through to the
		/// status-based mapping.
		/// </summary>
		private async Task<ErrorResponse> ConvertErrorResponseAsync(HttpResponseMessage response)
		{
			try
			{
				return JsonConvert.DeserializeObject<ErrorResponse>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Static, so setting it changes request and response handling for all instances at once.
		/// </summary>
		public static bool TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative { get; set; }

		/// <summary>
		/// Serializes with Newtonsoft and labels the body application/json in UTF-8.
		/// </summary>
		private StringContent GetStringContent(object o)
		{
			return new StringContent(JsonConvert.SerializeObject(o), Encoding.UTF8, "application/json");
		}

		#endregion



		/// <summary>
		/// Checks outbound connectivity: GETs a fixed public page with a throwaway client and
		/// returns its body; GetStringAsync throws on network failure or a non-success status.
		/// </summary>
		public static async Task<string> TestHttpConnection()
		{
			var client = new HttpClient();
			client.DefaultRequestHeaders.Accept.Clear();

			string response = await client.GetStringAsync("http://example.org/");

			string.IsNullOrEmpty(response);
			return response;
		}
	}
}
