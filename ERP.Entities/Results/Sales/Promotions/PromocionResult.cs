// hand-written: read by SalesDocument (005) when it evaluates the promotions in force for a document.
namespace ERP.Entities.Results.Sales.Promotions;

public partial class PromocionResult
{
    public int id { get; set; }
    public string nombre { get; set; }
    public DateTime fdesde { get; set; }
    public DateTime fhasta { get; set; }
    public string tipobeneficio { get; set; }
    public bool acumulable { get; set; }
    public int grupopromoID { get; set; }
    public GrupoPromoResult GrupoPromoResult { get; set; }
    public List<ArtsPromoResult> ArtsPromoResults { get; set; } = new List<ArtsPromoResult>();
    public List<CondicionPromoResult> CondicionPromoResults { get; set; } = new List<CondicionPromoResult>();

    /// <summary>The condition met by the document in the last evaluation (null when none).</summary>
    public CondicionPromoResult CondicionDefinitiva { get; private set; }

    /// <summary>The benefit value of <see cref="CondicionDefinitiva"/>.</summary>
    public decimal VrVeneficioDefinitivo { get; private set; }

    /// <summary>Document totals already computed per condition (value or quantity, cached).</summary>
    public Dictionary<CondicionPromoResult, decimal> TotalesCondi { get; } = new Dictionary<CondicionPromoResult, decimal>();

    /// <summary>Document totals already computed per article entry (value or quantity, cached).</summary>
    public Dictionary<ArtsPromoResult, decimal> TotalesArtp { get; } = new Dictionary<ArtsPromoResult, decimal>();

    public void SEtCondicionDefinitiva(CondicionPromoResult condicion)
    {
        CondicionDefinitiva = condicion;
    }

    public void SetVrVeneficioDefinitivo(decimal vrveneficio)
    {
        VrVeneficioDefinitivo = vrveneficio;
    }

    /// <summary>
    /// The active conditions of the promotion of one kind (discount-type conditions, which exclude the
    /// promotion when met, or benefit conditions), highest benefit first.
    /// </summary>
    public IEnumerable<CondicionPromoResult> CondicionesOrdenadasXveneficio(bool EsConDescuento)
    {
        return (CondicionPromoResults ?? new List<CondicionPromoResult>())
            .Where(c => !c.inactivo && c.esdescuento == EsConDescuento)
            .OrderByDescending(c => c.vrveneficio);
    }
}
