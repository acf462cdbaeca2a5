namespace ERP.Entities.Results.CEDI;

public partial class ItartGeneralResult
{

}
