namespace ERP.Entities.Results;

public partial class Ped_ColorTallaUnica_Result
{

}
