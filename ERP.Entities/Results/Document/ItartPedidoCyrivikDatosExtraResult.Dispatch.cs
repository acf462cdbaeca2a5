namespace ERP.Entities.Results.Document;

/// <summary>The dispatch data of the line (same names as ERP.Core's ItartPedidoVentaCyrivikDatosExtra, copied with CloneTo) as the dispatch sheet exports it.</summary>
public partial class ItartPedidoCyrivikDatosExtraResult
{
    public string NumeroGuia { get; set; }
    public string NomTransportador { get; set; }
    public string NumExternoRemision { get; set; }
    public string NumExternoRemisionFactura { get; set; }
    public DateTime? FechaFactura { get; set; }
    public string DocumentoPersonaRecibe { get; set; }
    public string NombrePersonaRecibe { get; set; }
    /// <summary>The extra data of the order header (its loyalty program) for a line read through ItartPedidoValemasExtraResult.</summary>
    public PedidoCyrivikDatosExtraResult PedidoValemasDatosExtraResult { get; set; }
}
