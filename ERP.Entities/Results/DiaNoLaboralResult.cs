namespace ERP.Entities.Results;

public partial class DiaNoLaboralResult
{

}
