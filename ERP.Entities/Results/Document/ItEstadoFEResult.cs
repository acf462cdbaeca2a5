namespace ERP.Entities.Results.Document;

public partial class ItEstadoFEResult
{

}
