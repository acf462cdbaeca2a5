using Fennetix.Common.WebApi.Client;
using ERP.EB.ObvifenIntegration;
using Fennetix.EDocuments.Entities.Client;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ERP.EB
{
    /// <summary>
    /// Clase que implementa métodos para comunicarse con la API de integración con Obvifen.
    /// </summary>
    public class ObviFenModel : HttpModelBase
    {
        /// <summary>
        /// Header name shared by every path that attaches the token, whether on a fresh client or
        /// on the shared HC instance.
        /// </summary>
        public const string AuthorizationHeaderName = "Authorization";
        /// <summary>
        /// Once set, the send and status methods skip login, so a stale token is reused until
        /// something clears it.
        /// </summary>
        public string AuthorizationToken { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceUri">URI del endpoint del servicio protegido.</param>
        /// <param name="authToken">Autorización (<i>médium</i>) opcional.</param>
        public ObviFenModel(string serviceUri, string authToken = null)
          : base(serviceUri)
        {
            // Si recibimos un token por parámetro, éste nos sirve directamente para autorizar las
            // invocaciones del servicio. Por el contrario, si no lo recibimos, lo más probable es
            // que estemos buscándolo para autenticarnos o para actualizarlo, y en consecuencia el
            // solo llamado de la clase base nos entrega la instancia que necesitabamos.
            if (!string.IsNullOrEmpty(authToken))
                this.AuthorizationToken = authToken;
        }

        /// <summary>
        /// Construye el http client e incluye la autenticación.
        /// </summary>
        /// <returns>Http client con autorización.</returns>
        public HttpClient CreateSecureHttpClient()
        {
            // Uses the base configuration directly, not the override below, so the "misfacturas"
            // header is not added as well.
            var hc = base.CreateAndConfigureHttpClient();
            // Agregamos autorización si existe
            if (!string.IsNullOrEmpty(this.AuthorizationToken))
                hc.DefaultRequestHeaders.Add(AuthorizationHeaderName, "Bearer " + this.AuthorizationToken);
            // The same token goes out here with the "Bearer" scheme, while every other path uses
            // "misfacturas".
            return hc;
        }

        /// <summary>
        /// Construye el http client e incluye la autenticación.
        /// </summary>
        /// <returns>Http client con autorización.</returns>
        public override HttpClient CreateAndConfigureHttpClient()
        {
            // Every client the base class builds through this override carries the "misfacturas"
            // scheme whenever a token is set.
            var hc = base.CreateAndConfigureHttpClient();
            // Agregamos autorización si existe
            if (!string.IsNullOrEmpty(this.AuthorizationToken))
                hc.DefaultRequestHeaders.Add(AuthorizationHeaderName, "misfacturas " + this.AuthorizationToken);
            return hc;
        }

        /// <summary>
        /// Realiza el inicio de sesión para  el consumo de servicios restringidos.
        /// </summary>
        /// <param name="username">Usuario</param>
        /// <param name="password">Contraseña</param>
        public async Task LoginAndSetAutorization(string username, string password)
        {
            try
            {
                // The token is stored before the header is added, so if adding the header fails
                // the token stays set and later calls skip login.
                AuthorizationToken = await PostLogin(username, password);

                // Any earlier Authorization header is removed first, so logging in twice on one
                // instance leaves a single Authorization header on HC.
                HC.DefaultRequestHeaders.Remove(AuthorizationHeaderName);
                HC.DefaultRequestHeaders.Add(AuthorizationHeaderName, "misfacturas " + AuthorizationToken);
            }
            catch (Exception e)
            {
                // Any failure, including a bad password or a network error, reaches callers as
                // ApplicationException with the cause kept as the inner exception.
                throw new ApplicationException("Problema haciendo login en el servicio de Obvifen.", e);
            }
        }

        /// <summary>
        /// This overload always throws. The status call in ObvifenBaseDocument passes a single
        /// argument and so lands here.
        /// </summary>
        internal Task<InvoiceDocumentStatusResponse> GetDocumentStatus(InvoiceDocumentStatus invoiceDocumentStatus) => throw new NotImplementedException();

        /// <summary>
        /// Metodo para autenticar el servicio y validar la conexion.
        /// </summary>
        /// <param name="username">El usuario con el rol que permite el consumo de la función de login del servicio.</param>
        /// <param name="password">La contraseña del usuario.</param>
        /// <returns></returns>
        public async Task<bool> InvoiceInsertions(string username, string password)
        {
            try
            {
                // Pedir por servicio.
                this.AuthorizationToken = await this.PostLogin(username, password);

                // Replaces the header on HC like LoginAndSetAutorization, so using both methods on
                // one instance keeps a single header.
                this.HC.DefaultRequestHeaders.Remove(AuthorizationHeaderName);
                this.HC.DefaultRequestHeaders.Add(AuthorizationHeaderName, "misfacturas " + this.AuthorizationToken);

                // Only ever returns true, since any failure comes out as an exception instead.
                return true;
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        /// <summary>
        /// Consumo de login de la api de obvifen.
        /// </summary>
        /// <param name="username">Usuario.</param>
        /// <param name="password">Contraseña.</param>
        /// <returns></returns>
        public Task<string> PostLogin(string username, string password)
        {
            // Both values are escaped, so reserved characters survive in the query string; null is
            // sent as an empty value.
            var url = String.Format("/api/login?username=" + Uri.EscapeDataString(username ?? string.Empty) + "&password=" + Uri.EscapeDataString(password ?? string.Empty));
            return base.PostAsync<string>(url);
        }

        /// <summary>
        /// Inserción de una factura en el sistema de la DIAN.
        /// </summary>
        /// <param name="invoiceObj">Objeto de tipo factura.</param>
        /// <returns></returns>
        public Task<InvoiceInsertionResponse> InvoiceInsertion(Invoice invoiceObj, int SchemaID, string IDNumber, int? TemplateID = null)
        {
            // IDNumber goes into the query unescaped, and TemplateID is accepted but never sent.
            var url = String.Format($"/api/InsertInvoice?SchemaID={SchemaID}&IDNumber={IDNumber}");
            return base.PostAsync<InvoiceInsertionResponse>(url, invoiceObj);
        }


        /// <summary>
        /// Inserción de una nota en el sistema de la DIAN.
        /// </summary>
        /// <param name="NoteObj">Objeto de tipo nota.</param>
        /// <returns></returns>
        public Task<InvoiceInsertionResponse> NoteInsertion(Note NoteObj, int SchemaID, string IDNumber, int NoteType)
        {
            // NoteType is sent as given; NoteTemp always passes 91.
            var url = String.Format($"/api/insertnote?SchemaID={SchemaID.ToString()}&IDNumber={IDNumber}&NoteType={NoteType}");
            return base.PostAsync<InvoiceInsertionResponse>(url, NoteObj);
        }

        public Task<InvoiceDocumentStatusResponse> GetDocumentStatus(InvoiceDocumentStatus invoiceStatus, int SchemaID, string IDNumber, int DocumentType, Guid DocumentId)
        {
            // The query names the id "DocumentoID" while the JSON body names it "DocumentId"; both
            // carry the same value.
            var url = String.Format($"/api/GetDocumentStatus?SchemaID={SchemaID}&IDNumber={IDNumber}&DocumentType={DocumentType}&DocumentoID={DocumentId}");
            return base.PostAsync<InvoiceDocumentStatusResponse>(url, invoiceStatus);
        }

        public Task<Invoice> GetDummyInvoice(int SchemaID, string IDNumber)
        {
            var url = String.Format($"/api/GetDummyInvoice?SchemaID={SchemaID}&IDNumber={IDNumber}");
            return base.GetAsync<Invoice>(url);
        }

        public Task<Note> GetDummyNote(int SchemaID, string IDNumber)
        {
            var url = String.Format($"/api/GetDummyNote?SchemaID={SchemaID}&IDNumber={IDNumber}");
            return base.GetAsync<Note>(url);
        }
    }
}
