namespace ERP.Entities.Results;

public partial class InfRiesgoDet_Result
{

}
