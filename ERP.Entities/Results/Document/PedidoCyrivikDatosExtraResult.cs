namespace ERP.Entities.Results.Document;

/// <summary>
/// The extra data of a points-redemption order's header (a copy of ERP.Core's
/// PedidoVentaCyrivikDatosExtra, made with CloneTo by the dispatch management).
/// </summary>
public partial class PedidoCyrivikDatosExtraResult
{
    /// <summary>Loyalty program the order was redeemed in.</summary>
    public string Programa { get; set; }
}
