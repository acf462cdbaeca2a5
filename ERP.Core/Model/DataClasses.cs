using ERP.Constants;
using ERP.Entities;

namespace ERP.Core
{
    /// <summary>Datos comunes de los pedidos de redención Pellarel que se informan al programa (compras, remisiones, facturas).</summary>
    public class PedidoPellarelBase
    {
        public string TipoDocto { get; set; }
        public string NroFactura { get; set; }
        public int? INumeroIDFactura { get; set; }
        public DateTime? FechaFacturaORemision { get; set; }
        public DateTime? FechaDespacho { get; set; }
        public DateTime? FechaRecepcionCompra { get; set; }
        public string NroOrdenCompra { get; set; }
        public string NroRemision { get; set; }
        public string NITProveedor { get; set; }
        public string NombreProveedor { get; set; }
        public decimal Cantidad { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorImpuesto { get; set; }
    }

    /// <summary>Estado de un ítem de un pedido de redención Pellarel, como se informa al programa.</summary>
    public class PedidoPellarel : PedidoPellarelBase
    {
        public string NumeroPedido { get; set; }
        public int Orden { get; set; }
        public string Evento { get; set; }
        public string NuevoEstado { get; set; }
        public string CausalNvoEstado { get; set; }
        public string CodAccionProductoReversado { get; set; }
        public string Detalle { get; set; }
        public decimal CantidadDevolucion { get; set; }
        public DateTime? FechaAutorizadoDespachar { get; set; }
        public DateTime? FechaDevolBodega { get; set; }
        public List<string> ErroresValidacion { get; set; } = new List<string>();
    }

    /// <summary>Price as exchanged by the integration API (copied onto the precio entity by name).</summary>
    public class Precio
    {
        public int id { get; set; }
        public string articuloID { get; set; }
        public string listprecioID { get; set; }
        public int? presentacionID { get; set; }
        public decimal valor { get; set; }
        public decimal valormiva { get; set; }
        public decimal? cantidad { get; set; }
        public bool espos { get; set; }
        public DateTime vigenciaInicial { get; set; }
        public DateTime vigenciaFinal { get; set; }
    }

    /// <summary>Result of a service operation: success, HTTP-like status code, message, errors and data.</summary>
    public class ServiceResponse<T>
    {
        public bool Success { get; set; } = true;
        public int StatusCode { get; set; } = 200;
        public string Message { get; set; }
        public List<string> Errors { get; set; } = new List<string>();
        public T Data { get; set; }
    }

    /// <summary>Webhook that is notified of changes of a table of the integration.</summary>
    public class WebhookConfiguration
    {
        public int WebhookId { get; set; }
        public string WebhookUrl { get; set; }
        /// <summary>Table (TablaIntegrarion) the webhook follows.</summary>
        public int TableType { get; set; }
    }

    /// <summary>Sales-order lines changed that go to one webhook.</summary>
    public class WebhookEventGroup
    {
        public int WebhookId { get; set; }
        public List<int> SalesOrderLineIds { get; set; } = new List<int>();
    }

    /// <summary>Body of the notification of changed products of sales orders sent to a webhook.</summary>
    public class SalesOrderProductUpdateEventRequest
    {
        public SalesOrderProductUpdateEventRequest() { }

        /// <summary>The notification of the given order lines (their state, product and order).</summary>
        public SalesOrderProductUpdateEventRequest(List<ERP.Entities.DTO.Results.SalesOrderLineStatusResult> salesOrderLines)
        {
            SalesOrderLines = salesOrderLines ?? new List<ERP.Entities.DTO.Results.SalesOrderLineStatusResult>();
            SalesOrderLineIds = SalesOrderLines.Select(l => l.Id).ToList();
        }

        public int WebhookId { get; set; }
        public List<int> SalesOrderLineIds { get; set; } = new List<int>();
        public List<ERP.Entities.DTO.Results.SalesOrderLineStatusResult> SalesOrderLines { get; set; } = new List<ERP.Entities.DTO.Results.SalesOrderLineStatusResult>();
        public DateTime EventDate { get; set; } = DateTime.Now;
    }

    /// <summary>How the progress of a long process is shown (message format with its arguments).</summary>
    public class ProgressNotificationProperties
    {
        public ProgressNotificationProperties(string messageFormat, bool mostrarModalDisableInteraction = false)
        {
            MessageFormat = messageFormat;
            MostrarModalDisableInteraction = mostrarModalDisableInteraction;
        }

        public string MessageFormat { get; }
        public bool MostrarModalDisableInteraction { get; }
        /// <summary>True: the progress is also pushed to the web clients.</summary>
        public bool NotifyViaSignalR { get; set; }
        public bool Finished { get; set; }

        public string Format(params object[] args) => args == null || args.Length == 0 ? MessageFormat : string.Format(MessageFormat, args);

        /// <summary>Title shown with the progress (the process it belongs to).</summary>
        public string Title { get; set; }

        /// <summary>Current text of the progress (the format filled in, or the final result).</summary>
        public string Message { get; set; }

        /// <summary>A copy (to read or change without touching the one being shown).</summary>
        public ProgressNotificationProperties Clone() => (ProgressNotificationProperties)MemberwiseClone();
    }

    /// <summary>Document with a problem and the fields that show it.</summary>
    public class DocumentFKAndFields
    {
        public int DocumentoID { get; set; }
        public string Tipo { get; set; }
        public string Numero { get; set; }
        public string Campos { get; set; }
    }

    /// <summary>Document id and date (result of a raw query).</summary>
    public class DocAno
    {
        public int id { get; set; }
        public DateTime fecha { get; set; }
    }

    /// <summary>Event data carrying a document.</summary>
    public class DocumentoEventArgs : EventArgs
    {
        public DocumentoEventArgs(documento documento)
        {
            Documento = documento;
        }

        public documento Documento { get; }
    }

    /// <summary>Purchase item received for several sales orders at once (cross docking).</summary>
    public class ItartCompraCruzado
    {
        public itart It { get; set; }
        public decimal? cantidadrecibe { get; set; }
    }

    /// <summary>Quantity to withdraw from a purchase-order item and the sales-order items tied to it.</summary>
    public class ItartCompraCantRetira
    {
        public int Id { get; set; }
        public string ArticuloID { get; set; }
        public string Nomarticulo { get; set; }
        public decimal Cantidadretira { get; set; }
        public EstadoDocumento Estado { get; set; }
        public List<ItartPedidoVentaRelacionado> ItartPedidoRelasARetirar { get; set; } = new List<ItartPedidoVentaRelacionado>();

        public class ItartPedidoVentaRelacionado
        {
            public int Id { get; set; }
            public bool Seleccionado { get; set; }
            public EstadoDocumento Estado { get; set; }
        }
    }

    /// <summary>Header of the Bancolombia payment flat file (payroll payments).</summary>
    public class PlanoPagosBancolombia
    {
        public int TipoRegistro { get; set; }
        public string IdPagador { get; set; }
        public string Aplicacion { get; set; }
        public string Filler { get; set; }
        public string ClaseTransaccion { get; set; }
        public string Descripcion { get; set; }
        public string FechaTransmision { get; set; }
        public string SecuenciaDia { get; set; }
        public string FechaAplicacionTransacciones { get; set; }
        public int NumeroRegistros { get; set; }
        public string SumDebitos { get; set; }
        public string SumCreditos { get; set; }
        public string NumeroCuentaClientePagador { get; set; }
        public string TipoCuentaClientePagador { get; set; }
        public string Filler2 { get; set; }
        /// <summary>Detail rows (results of the payroll payment query).</summary>
        public System.Collections.ArrayList AuxPlanoBancolombiaDetalleResults { get; set; } = new System.Collections.ArrayList();
    }

    /// <summary>Configuration of the WooCommerce integration (JSON in the WoocommerceSettings parameter).</summary>
    public class ConfiguracionWoocommerce
    {
        public string TipodocID { get; set; }
        public string BodegaID { get; set; }
        public string VendedorID { get; set; }
        public string TerceroVariosID { get; set; }
        public string FPagoID { get; set; }
        public string ArticuloGenericoID { get; set; }
        /// <summary>Service article for shipping.</summary>
        public string ServicioID { get; set; }
        /// <summary>Service article for cash on delivery.</summary>
        public string ServicioContraentregaID { get; set; }
    }

    /// <summary>Result of a vacation-balance query per contract.</summary>
    public class AcumuladoVacacionesResultx
    {
        public int contratoID { get; set; }
        public string numcontrato { get; set; }
        public string terceroID { get; set; }
        public string nomter { get; set; }
        public int nominaID { get; set; }
        public string nomnomina { get; set; }
        public string estadocontrato { get; set; }
        public DateTime fechaini { get; set; }
        public DateTime? fechafin { get; set; }
        public decimal diashabilesganados { get; set; }
        public decimal diashabilesdisfrutados { get; set; }
        public decimal diascalendariodisfrutados { get; set; }
        public decimal diashabilespendientes { get; set; }
        public decimal valor { get; set; }
    }
}
