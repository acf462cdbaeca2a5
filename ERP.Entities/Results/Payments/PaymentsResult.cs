namespace ERP.Entities.Results.Payments;

public partial class PaymentsResult
{

}
