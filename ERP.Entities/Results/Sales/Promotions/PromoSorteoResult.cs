/*
 * Holds a promotion's id, its promotion and campaign names, its start and end dates, and its total
 * benefit value.
 */
namespace ERP.Entities.Results.Sales.Promotions;

public partial class PromoSorteoResult
{
    public DateTime fechafin { get; set; }
    public DateTime fechainicio { get; set; }
    public int id { get; set; }
    public string nomcampaña { get; set; }
    public string nompromo { get; set; }
    public decimal vrbeneficiototal { get; set; }
}
