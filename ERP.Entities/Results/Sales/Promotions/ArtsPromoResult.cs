namespace ERP.Entities.Results.Sales.Promotions;

public partial class ArtsPromoResult
{

}
