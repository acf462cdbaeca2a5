namespace ERP.Entities.Results.RecurringBilling;

public partial class FavRecurrConfigProgramacionResult
{

}
