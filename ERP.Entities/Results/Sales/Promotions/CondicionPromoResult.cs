namespace ERP.Entities.Results.Sales.Promotions;

public partial class CondicionPromoResult
{
    public int articulobasevarianteID { get; set; }
    public int articuloID { get; set; }
    public bool bonificararticulousado { get; set; }
    public bool EsMontoValor { get; set; }
    public string ExigirTodosLosArstProms { get; set; }
    public string HayMontoOCant { get; set; }
    public decimal limitecada { get; set; }
    public decimal limitecadainf { get; set; }
    public decimal montocant { get; set; }
    public bool montomayoi { get; set; }
    public decimal montovalor { get; set; }
    public bool paraembalaje { get; set; }
    public PromocionResult PromocionResult { get; set; }
    public bool soloartspromo { get; set; }
    public decimal vrveneficio { get; set; }
}
