namespace ERP.Entities.Results;

public partial class ExamDocItems_Result
{

}
