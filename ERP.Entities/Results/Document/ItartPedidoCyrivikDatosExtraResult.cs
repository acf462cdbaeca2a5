namespace ERP.Entities.Results.Document;

/// <summary>
/// The extra data of a points-redemption order line (a copy of ERP.Core's
/// ItartPedidoVentaCyrivikDatosExtra, made with CloneTo by the dispatch management), with the
/// share of the billing the points billing gives the line.
/// </summary>
public partial class ItartPedidoCyrivikDatosExtraResult
{
    /// <summary>Item number of the line in the loyalty program's order.</summary>
    public int? Item { get; set; }
    public DateTime? FechaDespacho { get; set; }
    public DateTime? FechaEntrega { get; set; }
    public decimal PuntosRedimidos { get; set; }
    /// <summary>Percent of the line paid with points.</summary>
    public decimal PorcPagoPuntos { get; set; }
    /// <summary>Percent of the line paid in money.</summary>
    public decimal PorcPagoDinero { get; set; }
    public decimal ValorVentaEnDinero { get; set; }
    /// <summary>Income of the redeemed points, in money.</summary>
    public decimal VrIngresoPuntosMoneda { get; set; }
    /// <summary>Share (factor) of the line billed to Nit_Tercero when the billing is distributed.</summary>
    public decimal PorceDistribFact { get; set; }
    /// <summary>Third party that carries the points liability of this share.</summary>
    public string Nit_Tercero { get; set; }
    public string Nombre_TerceroPasivoPuntos { get; set; }
    /// <summary>Whether the share is billed to the customer.</summary>
    public bool Facturable { get; set; } = true;
    public PedidoCyrivikDatosExtraResult PedidoCyrivikDatosExtraResult { get; set; }
}
