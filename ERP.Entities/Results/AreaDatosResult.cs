/*
 * Result pairing an int id with an int padreID; both default to 0.
 */
namespace ERP.Entities.Results;

public partial class AreaDatosResult
{
    public int id { get; set; }
    public int padreID { get; set; }
}
