namespace ERP.Entities.Results;

public partial class VentappSeguimientoRuta_Result
{

}
