// hand-written: the promotion group (campaign) a PromocionResult belongs to; its name heads the draws generated for it.
namespace ERP.Entities.Results.Sales.Promotions;

public partial class GrupoPromoResult
{
    public int id { get; set; }
    public string nombre { get; set; }
}
