using ERP.ExportTool;

namespace ERP.EB.Models
{
    /// <summary>E-mail to send through an account of email_accounts (text, subject, recipient).</summary>
    public class SendEmailContentDTO
    {
        public string Para { get; set; }
        public string Asunto { get; set; }
        public string Texto { get; set; }
    }

    /// <summary>Advance invoice (POS advance payment) to register.</summary>
    public class FacturaAnticipadaDTO
    {
        public string Serie { get; set; }
        public int Folio { get; set; }
        public DateTime Fecha { get; set; }
        public string RFCReceptor { get; set; }
        public string Moneda { get; set; }
        public string FormaPago { get; set; }
        public decimal Total { get; set; }
        public int IdUsuario { get; set; }
    }

    /// <summary>Purchase order for a warehouse receipt, sent by the desktop application.</summary>
    public class EmisorPedidoDTO
    {
        public string Serie { get; set; }
        public int Folio { get; set; }
        public DateTime Fecha { get; set; }
        public string RFCEmisor { get; set; }
        public decimal Total { get; set; }
        public int IdUsuario { get; set; }
    }

    /// <summary>A file to keep: its name and its content in base 64.</summary>
    public class ArchivoSeguroDTO
    {
        public string Nombre { get; set; }
        public string ContenidoBase64 { get; set; }
    }

    /// <summary>Rows to import (e.g. mattress boxes read from a spreadsheet), one dictionary a row.</summary>
    public class InputImportDto
    {
        public List<Dictionary<string, string>> Filas { get; set; }
    }

    /// <summary>Accounting interface rows to write to a file for the accounting system.</summary>
    public class InterfazContableDTO
    {
        public string NombreArchivo { get; set; }
        public List<string> Columnas { get; set; }
        public List<List<string>> Filas { get; set; }
    }

    /// <summary>Answer of a process: whether it went through, the process name, the error and the data.</summary>
    public class WSRespuestaProceso
    {
        public WSRespuestaProceso(object datos)
        {
            Mensaje = datos as string;
            Datos = datos is string ? null : datos;
        }

        public bool Respuesta { get; set; }
        public string Proceso { get; set; }
        public string Error { get; set; }
        public string Mensaje { get; set; }
        public object Datos { get; set; }
    }

    /// <summary>Answer of a purchase/expense order process.</summary>
    public class WSRespuestaProcesoPedidoGasto : WSRespuestaProceso
    {
        public WSRespuestaProcesoPedidoGasto(string mensaje) : base(mensaje) { }
    }

    /// <summary>A kept file: its id and the SHA-256 of its content.</summary>
    public class WSArchivoCifrado
    {
        public int Id { get; set; }
        public string Nombre { get; set; }
        public string Hash { get; set; }
    }

    /// <summary>XML of a stamped invoice found by its UUID.</summary>
    public class DescargaXMLPDFDTO
    {
        public string UUID { get; set; }
        public string Xml { get; set; }
    }

    /// <summary>Status code and content of a call made by ServiceClient.</summary>
    public class ServiceResponse<T>
    {
        public int StatusCode { get; set; }
        public T Content { get; set; }
    }

    /// <summary>
    /// JSON client of another REST service of the suite. Path templates take their {names} from
    /// routeValues' properties; the values the template does not name go in the query string.
    /// </summary>
    public class ServiceClient
    {
        private readonly string baseUrl;
        public static HttpMessageHandler Handler { get; set; }

        public ServiceClient(string baseUrl)
        {
            if (string.IsNullOrEmpty(baseUrl))
                throw new ApplicationException("No hay una dirección configurada para el servicio.");
            this.baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        }

        public string BuildPath(string template, object routeValues)
        {
            var path = template;
            var query = new List<string>();
            if (routeValues != null)
                foreach (var p in routeValues.GetType().GetProperties())
                {
                    var value = Convert.ToString(p.GetValue(routeValues));
                    var token = "{" + p.Name + "}";
                    if (path.Contains(token))
                        path = path.Replace(token, Uri.EscapeDataString(value ?? ""));
                    else if (value != null)
                        query.Add(Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(value));
                }
            return query.Count == 0 ? path : path + (path.Contains('?') ? "&" : "?") + string.Join("&", query);
        }

        public async Task<ServiceResponse<TOut>> PostAsync<TIn, TOut>(string template, TIn content, object routeValues = null)
        {
            using var hc = Handler != null ? new HttpClient(Handler, false) : new HttpClient();
            hc.BaseAddress = new Uri(baseUrl);
            var body = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(content), System.Text.Encoding.UTF8, "application/json");
            using var response = await hc.PostAsync(BuildPath(template, routeValues), body);
            var text = await response.Content.ReadAsStringAsync();
            TOut result = default;
            if (!string.IsNullOrEmpty(text))
            {
                // An untyped answer is kept as a System.Text.Json element, which the host writes back as it came.
                try { result = typeof(TOut) == typeof(object) ? (TOut)(object)System.Text.Json.JsonSerializer.Deserialize<System.Text.Json.JsonElement>(text) : Newtonsoft.Json.JsonConvert.DeserializeObject<TOut>(text); }
                catch (Exception e) when (e is Newtonsoft.Json.JsonException || e is System.Text.Json.JsonException) { result = typeof(TOut) == typeof(object) ? (TOut)(object)text : default; }
            }
            return new ServiceResponse<TOut> { StatusCode = (int)response.StatusCode, Content = result };
        }
    }
}

namespace ERP.EB.Models.v2
{
    /// <summary>A configuration field and its value or state as the client sends it.</summary>
    public class ExGeneralConfigParamsSetDTO
    {
        public string Campo { get; set; }
        public string Valor { get; set; }
        /// <summary>State for the visible, disabled and required saves.</summary>
        public bool Activo { get; set; }

        // A row without a field name maps to null and is skipped by the controller.
        public static ExGeneral_Config_Params_SetEC ExGeneral_Config_Params_SetMapToEC(ExGeneralConfigParamsSetDTO item)
            => string.IsNullOrWhiteSpace(item?.Campo) ? null : new ExGeneral_Config_Params_SetEC { Campo = item.Campo.Trim(), Valor = item.Valor };

        public static ExGeneral_Config_Params_SetVF ExGeneral_Config_Params_SetMapToVF(ExGeneralConfigParamsSetDTO item)
            => string.IsNullOrWhiteSpace(item?.Campo) ? null : new ExGeneral_Config_Params_SetVF { Campo = item.Campo.Trim(), Visible = item.Activo };

        public static ExGeneral_Config_Params_SetDC ExGeneral_Config_Params_SetMapToDC(ExGeneralConfigParamsSetDTO item)
            => string.IsNullOrWhiteSpace(item?.Campo) ? null : new ExGeneral_Config_Params_SetDC { Campo = item.Campo.Trim(), Disabled = item.Activo };

        public static ExGeneral_Config_Params_SetRF ExGeneral_Config_Params_SetMapToRF(ExGeneralConfigParamsSetDTO item)
            => string.IsNullOrWhiteSpace(item?.Campo) ? null : new ExGeneral_Config_Params_SetRF { Campo = item.Campo.Trim(), Required = item.Activo };
    }

    /// <summary>A configuration field and its label.</summary>
    public class ExGeneralConfigParamsSetLabelNameDTO
    {
        public string Campo { get; set; }
        public string LabelName { get; set; }

        public static ExGeneral_Config_Params_SetLabelNameDCT ExGeneral_Config_ParamsSetLabelNameMapToDC(ExGeneralConfigParamsSetLabelNameDTO item)
            => string.IsNullOrWhiteSpace(item?.Campo) ? null : new ExGeneral_Config_Params_SetLabelNameDCT { Campo = item.Campo.Trim(), LabelName = item.LabelName };
    }

    /// <summary>Result of a save: whether it went through and the service's message.</summary>
    public class AppSaveProcessResultDTO
    {
        public bool Resultado { get; set; }
        public string Mensaje { get; set; }

        public static AppSaveProcessResultDTO AppSaveProcessResultMapTo(bool result, string mensaje)
            => new AppSaveProcessResultDTO { Resultado = result, Mensaje = mensaje };
    }
}

namespace CatalogoService.DataModel.Autorizaciones
{
    /// <summary>An item authorization to save.</summary>
    public class AutorizacionesItemsSetDTO
    {
        public string CveItem { get; set; }
        public string Descripcion { get; set; }
        public decimal Cantidad { get; set; }
    }

    /// <summary>An additional item of an authorization.</summary>
    public class ItemAdicionalesSetDTO
    {
        public string CveItem { get; set; }
        public decimal Cantidad { get; set; }
    }

    /// <summary>A component of an authorization.</summary>
    public class ComponentesSetDTO
    {
        public string CveComponente { get; set; }
        public decimal Cantidad { get; set; }
    }

    /// <summary>The saved authorization, or the error that stopped it.</summary>
    public class AutorizacionesItemsDTO
    {
        public int IdAutorizacionItem { get; set; }
        public string CveItem { get; set; }
        public string Descripcion { get; set; }
        public decimal Cantidad { get; set; }
        public int ItemsAdicionales { get; set; }
        public int Componentes { get; set; }
        public string Error { get; set; }
    }
}

namespace Fennetix.EDocuments.Entities.Responses
{
    /// <summary>Invoice headers found for a series, folio range and date range.</summary>
    public class FacturasCabeceroDTO
    {
        public List<FacturaCabeceroDTO> Facturas { get; set; } = new();
    }

    public class FacturaCabeceroDTO
    {
        public string Serie { get; set; }
        public int Folio { get; set; }
        public DateTime Fecha { get; set; }
        public string RFCReceptor { get; set; }
        public string UUID { get; set; }
        public decimal Total { get; set; }
        public int IdUsuario { get; set; }
    }
}
