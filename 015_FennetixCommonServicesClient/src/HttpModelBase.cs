/*
 * Wraps HttpClient to call a JSON web service at ServiceUri using request paths relative to that
 * address. Each instance builds one HttpClient on first use, optionally with gzip/deflate
 * decompression, and reuses it for every call until RecreateHttpClient replaces it. The blocking
 * and Async helpers all go through two InvokeApiAsync overloads. The generic one checks the
 * status, attaches the error body to the thrown exception and deserializes the JSON result, while
 * the non-generic one returns the raw response unchecked. A static flag shared by every instance
 * chooses between formatter extension methods and explicit Newtonsoft serialization for bodies.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Serialization;
using System.Threading.Tasks;
using System.Web; 
using System.Net;

namespace Fennetix.Common.Services.Client
{
    public class HttpModelBase
    {
        #region Properties
        /// <summary>
        /// Key under which InvokeApiAsync&lt;T&gt; stores the error response body in
        /// Exception.Data; the static helpers below read it back.
        /// </summary>
        public const string ResponseContent_Key = "ResponseContent_Key"; 
        public string ServiceUri { get; set; }

        // Whether to use http compression, default = false
        protected bool EnableCompression { get; set; }
        
        #endregion Properties

        #region Constructors
        public HttpModelBase(string serviceUri)
        {
            // Empty strings are rejected too, because the value later becomes the client's
            // absolute BaseAddress; both cases throw ArgumentNullException.
            if (string.IsNullOrEmpty(serviceUri)) { throw new ArgumentNullException("serviceUri"); }
            ServiceUri = serviceUri;
        }
        #endregion

        #region Auxiliar HttpClient-related methods

        //HttpClient with support of HTTP compression.
        public virtual HttpClient CreateAndConfigureHttpClient()
        {
            HttpClient newHttpClient = null;

            // Read only when the client is built, so changing it afterwards has no effect until
            // RecreateHttpClient is called.
            if (EnableCompression )
            {
                newHttpClient = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler()
                {
                    AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip
                });

                // The handler decompresses replies, and these headers ask the server to compress
                // them in the first place.
                newHttpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                newHttpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("deflate"));
            }
            else
            {
                newHttpClient = new System.Net.Http.HttpClient();
            }

            // Relative request paths resolve against this base. With a base ending in "/svc/", the
            // path "items" maps to ".../svc/items", but without the trailing slash the last
            // segment "svc" would be replaced.
            newHttpClient.BaseAddress = new Uri(ServiceUri);
            // Clearing first leaves JSON as the only accepted media type.
            newHttpClient.DefaultRequestHeaders.Accept.Clear();
            newHttpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
         
            return newHttpClient;
           
        }

        /// <summary>
        /// Cached client used by every call on this instance; null means it has not been built yet.
        /// </summary>
        protected HttpClient HC { get; set; }
        public virtual HttpClient GetHttpClient()
        {
            if( HC == null ) { HC = CreateAndConfigureHttpClient(); }
            return HC;
        }
        public HttpClient RecreateHttpClient()
        {
            // Dropping the cached reference forces a new client that picks up the current
            // ServiceUri and EnableCompression values.
            HC = null; 
            return GetHttpClient();
        }
        #endregion
        #region Old-style auxiliar methods
        protected T Get<T>(string uri)
        {
            var T2 = GetAsync<T>(uri);
            // Blocks until the request completes; a failure surfaces here as an AggregateException
            // wrapping the original exception.
            T2.Wait();
            return T2.Result;
        }

        protected Task<T> GetAsync<T>(string uri)
        {
            return InvokeApiAsync<T>(uri, HttpMethod.Get);
        }

        public void Post(string uri, object content)
        {
            // The non-generic invoke never checks the status, so this call is what turns a non-2xx
            // reply into an HttpRequestException.
            PostAsync(uri, content).Result.EnsureSuccessStatusCode();
        }
        public T Post<T>(string uri, object content)
        {
            var T2 = PostAsync<T>(uri, content);
            T2.Wait();
            return T2.Result;
        }
        public Task<HttpResponseMessage> PostAsync(string uri, object content)
        {
            return InvokeApiAsync(uri, HttpMethod.Post, content);
        }

        public Task<T> PostAsync<T>(string uri, object content = null)
        {
            return InvokeApiAsync<T>(uri, HttpMethod.Post, content);
        }
        public Task<T> PostSecureApiAsync<T>(string uri, object content = null)
        {            
            return InvokeApiAsync<T>(uri, HttpMethod.Post, content);
        }

        public void Put(string uri, object content)
        {
            // Same pattern as Post: block on the raw response, then fail on a non-2xx status.
            InvokeApiAsync(uri, HttpMethod.Put, content).Result.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// Returns the response task unchecked, so the caller must inspect the status itself.
        /// </summary>
        public Task PutAsync(string uri, object content)
        {
            return InvokeApiAsync(uri, HttpMethod.Put, content);
        }

        public void Delete(string uri, object content)
        {
            InvokeApiAsync(uri, HttpMethod.Delete, content).Result.EnsureSuccessStatusCode();
        }

        public Task DeleteAsync(string uri, object content)
        {
            return InvokeApiAsync(uri, HttpMethod.Delete, content);
        }




        #endregion 
        #region Generic Generic invoke with support for http compression


        /// <summary>
        /// Sends the request, fails on a non-2xx status and deserializes the JSON body as T; a null
        /// method means GET.
        /// </summary>
        protected async Task<T> InvokeApiAsync<T>(string uri, HttpMethod method = null, object content = null)
        {
            var httpClient = GetHttpClient();

            if (method == null) { method = HttpMethod.Get; }
            var response = (HttpResponseMessage)null;    // Better safe than sorry

            // Realizamos la peticion al servidor
            if (method == HttpMethod.Get) { response = await httpClient.GetAsync(uri).ConfigureAwait(false); }
            else if (method == HttpMethod.Post)
            {
                // The static flag selects the body encoding. False uses the JSON formatter
                // extension, and true sends Newtonsoft-serialized UTF-8 text built by
                // GetStringContent.
                if ( ! TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
                {
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(content);
                    
                    response = await httpClient.PostAsJsonAsync(uri, content).ConfigureAwait(false);
                }
                else
                {
                    var s = GetStringContent(content);
                    response = await httpClient.PostAsync(uri, s).ConfigureAwait(false);
                }
            }
            else if (method == HttpMethod.Put)
            {
                if (!TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
                {
                    response = await httpClient.PutAsJsonAsync(uri, content).ConfigureAwait(false);
                }
                else
                {
                    var s = GetStringContent(content);
                    response = await httpClient.PutAsync(uri, s).ConfigureAwait(false);
                }
            }
            else if (method == HttpMethod.Delete) { response = await httpClient.DeleteAsync(uri).ConfigureAwait(false); }

            // Si el servidor ha respondido correctamente, devolverá un código 2xx. Si no, hacemos que el Taks termine
            // Dar codigos de error cuando la respuesta no ha sido correcta
            if (!response.IsSuccessStatusCode)
            {
                // The body is read before throwing so the server's error text can travel with the
                // exception.
                var contentResp = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                try
                {
                    // Called only to create the standard HttpRequestException, which is caught at
                    // once so the body can be attached.
                    response.EnsureSuccessStatusCode();
                }
                catch (Exception ex)
                {
                    // Callers retrieve this text through GetExceptionResponseContent.
                    ex.Data.Add(ResponseContent_Key, contentResp);
                    throw ex;
                }
            }

            var returnValue = default(T);
            // Reading uses the same flag as sending, so requests and responses go through the same
            // serializer family.
            if (!TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
            {
                returnValue = await response.Content.ReadAsAsync<T>().ConfigureAwait(false);
            }
            else
            {
                returnValue = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false)) ;
            }

            // Disponemos la respuesta porque ya no la vamos a utilizar más
            response.Dispose();

            return returnValue;
        }
        #region Util methods for exceptions
        /// <summary>
        /// True only when InvokeApiAsync&lt;T&gt; attached a response body to this exception.
        /// </summary>
        public static bool ExceptionHasResponseContent(Exception ex)
        {
            return ex.Data.Contains(ResponseContent_Key);
        }

        /// <summary>
        /// Returns the stored error body as a string, or null when none was attached.
        /// </summary>
        public static string GetExceptionResponseContent(Exception ex)
        {
            if (ex.Data.Contains(ResponseContent_Key))
            {
                return Convert.ToString(ex.Data[ResponseContent_Key]);
            }
            return null;
        }
        #endregion
        #endregion //Generic invoke with support for http compression
        /// <summary>
        /// Static, so setting it switches the serialization path for every instance at once; it
        /// defaults to false.
        /// </summary>
        public static bool TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative
        {
            get;
            set;
        }

        private StringContent GetStringContent(object o)
        {
            // Serializes with Newtonsoft and labels the content as UTF-8 application/json.
            return new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(o), Encoding.UTF8, "application/json");
        }
        // Metodo auxiliar para invocar el API 
        // El uri es relativo a la direccion base del servicio (ServiceUri)
        protected async Task<HttpResponseMessage> InvokeApiAsync(string uri, HttpMethod method = null, object content = null)
        {
            var httpClient = GetHttpClient();

            if( method == null ) { method = HttpMethod.Get; }


            // For any method other than GET, POST, PUT or DELETE, no request is sent and this null
            // is returned.
            var response = (HttpResponseMessage)null;
            // Realizamos la peticion al servidor
            if (method == HttpMethod.Get) { response = await httpClient.GetAsync(uri).ConfigureAwait(false); }
            else if (method == HttpMethod.Post)
            {
                if (!TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
                {
                    response = await httpClient.PostAsJsonAsync(uri, content).ConfigureAwait(false);
                }
                else
                {
                    var s = GetStringContent(content);
                    response = await httpClient.PostAsync(uri, s).ConfigureAwait(false); 
                }
            }
            else if (method == HttpMethod.Put) {

                if (!TEMP_WEBAPI_CLIENT_ReadAsAsync_Alternative)
                {
                    response = await httpClient.PutAsJsonAsync(uri, content).ConfigureAwait(false);
                }
                else
                {
                    var s = GetStringContent(content);
                    response = await httpClient.PutAsync(uri, s).ConfigureAwait(false);
                }
            }
            else if (method == HttpMethod.Delete) { response = await httpClient.SendAsync(new HttpRequestMessage(HttpMethod.Delete, uri) { Content = content != null ? GetStringContent(content) : null }).ConfigureAwait(false); }
            

            // The status is not checked here; callers either call EnsureSuccessStatusCode or
            // inspect the response themselves.
            return response;
        }


        /// <summary>
        /// Fetches a fixed page with a new client that has no base address or compression and
        /// returns the body text.
        /// </summary>
        public static async Task<string> TestHttpConnection()
        {

            var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Accept.Clear();

            var response = await httpClient.GetStringAsync("http://example.org/");

            var resultado = string.IsNullOrEmpty(response);

            return response;
        }
    }
}
