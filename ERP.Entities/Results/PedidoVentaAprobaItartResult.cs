namespace ERP.Entities.Results;

/// <summary>
/// A line of an order in the approval list (PedidoVentaAprobaResult.Itarts): the item's id and
/// whether the user selected it (a reversal then releases only the selected lines).
/// </summary>
public partial class PedidoVentaAprobaItartResult
{
    public int id { get; set; }
    public bool sel { get; set; }
}
