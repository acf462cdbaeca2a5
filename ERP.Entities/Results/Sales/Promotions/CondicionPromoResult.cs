// hand-written: a condition of a promotion (row of condicionpromo as read for a document).
namespace ERP.Entities.Results.Sales.Promotions;

public partial class CondicionPromoResult
{
    public int id { get; set; }
    public int promocionID { get; set; }
    public PromocionResult PromocionResult { get; set; }
    public bool inactivo { get; set; }
    /// <summary>A discount-type condition: when the document meets it the promotion does not apply.</summary>
    public bool esdescuento { get; set; }
    public decimal vrveneficio { get; set; }
    public decimal montovalor { get; set; }
    public decimal montocant { get; set; }
    public bool montomayoi { get; set; }
    public bool exigirtodos { get; set; }
    public bool soloartspromo { get; set; }
    public bool paraembalaje { get; set; }
    public int limitecada { get; set; }
    public int limitecadainf { get; set; }
    public string articuloID { get; set; }
    public int articulobasevarianteID { get; set; }
    public bool bonificararticulousado { get; set; }
    public bool dtocomovalor { get; set; }
    public bool descuentoabsoluto { get; set; }

    public bool HayMontoOCant()
    {
        return montovalor > 0 | montocant > 0;
    }

    public bool EsMontoValor()
    {
        // Any non-zero montovalor counts as an amount condition.
        return montovalor != 0;
    }

    public bool ExigirTodosLosArstProms()
    {
        // Requiring every article applies only when the promotion is limited to its own article list.
        return exigirtodos && soloartspromo;
    }
}
