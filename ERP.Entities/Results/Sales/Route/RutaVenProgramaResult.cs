namespace ERP.Entities.Results.Sales.Route;

public partial class RutaVenProgramaResult
{

}
