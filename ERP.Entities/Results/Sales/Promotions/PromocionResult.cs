namespace ERP.Entities.Results.Sales.Promotions;

public partial class PromocionResult
{
    public bool acumulable { get; set; }
    public List<ArtsPromoResult> ArtsPromoResults { get; set; }
    public decimal CondicionDefinitiva { get; set; }
    public DateTime fdesde { get; set; }
    public DateTime fhasta { get; set; }
    public int grupopromoID { get; set; }
    public string GrupoPromoResult { get; set; }
    public int id { get; set; }
    public string nombre { get; set; }
    public string tipobeneficio { get; set; }
    public List<object> TotalesArtp { get; set; }
    public List<object> TotalesCondi { get; set; }
    public decimal VrVeneficioDefinitivo { get; set; }
}
