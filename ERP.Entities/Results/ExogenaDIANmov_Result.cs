namespace ERP.Entities.Results;

public partial class ExogenaDIANmov_Result
{

}
