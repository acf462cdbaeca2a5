/*
 * Result with an int id and a transportaID string.
 */
namespace ERP.Entities.Results.CEDI;

public partial class PlanientregaResult
{
    public int id { get; set; }
    public string transportaID { get; set; }
}
