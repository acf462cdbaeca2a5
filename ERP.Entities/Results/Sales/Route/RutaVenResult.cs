/*
 * Holds only a route's id.
 */
namespace ERP.Entities.Results.Sales.Route;

public partial class RutaVenResult
{
    public int id { get; set; }
}
