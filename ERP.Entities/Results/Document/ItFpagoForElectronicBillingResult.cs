namespace ERP.Entities.Results.Document;

public partial class ItFpagoForElectronicBillingResult
{

}
