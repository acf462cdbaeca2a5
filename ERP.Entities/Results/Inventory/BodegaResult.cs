/*
 * Result carrying a single codigo string.
 */
namespace ERP.Entities.Results.Inventory;

public partial class BodegaResult
{
    public string codigo { get; set; }
}
