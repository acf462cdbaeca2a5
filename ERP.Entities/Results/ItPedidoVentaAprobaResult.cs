/*
 * Result carrying a single Ven string.
 */
namespace ERP.Entities.Results;

public partial class ItPedidoVentaAprobaResult
{
    public string Ven { get; set; }
}
