/*
 * Holds an article ID with a non-nullable decimal quantity.
 */
namespace ERP.Entities.Results;

public partial class SaldosArt_Result
{
    public string articuloID { get; set; }
    public decimal cantidad { get; set; }
}
