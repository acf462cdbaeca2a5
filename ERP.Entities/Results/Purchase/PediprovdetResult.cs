/*
 * Holds a supplier order line as used by purchasing. It covers the article, variant, presentation
 * and packing, the origin, target and suggested warehouses, and the ordered and suggested
 * quantities. It also carries sales averages, stock, minimum and maximum, purchase costs,
 * catalogue names, the pediprovdet and produ entities, and the per-warehouse splits. Copies made
 * with Clone share the entity references and the split list with the original.
 */
namespace ERP.Entities.Results.Purchase;

public partial class PediprovdetResult
{
    public int articulobasevarianteID { get; set; }
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public string BodegaOrigenID { get; set; }
    public string bodegasugerida { get; set; }
    public decimal cantidadpedida { get; set; }
    public decimal cantidadpres { get; set; }
    public decimal cantidadpressugerida { get; set; }
    public decimal cantpromvta { get; set; }
    public decimal cantventaneta { get; set; }
    public decimal costocompra { get; set; }
    public string datosextra { get; set; }
    public bool despachodirecto { get; set; }
    public decimal factorembalaje { get; set; }
    public decimal FactorPres { get; set; }
    public DateTime fechaPedido { get; set; }
    public int id { get; set; }
    public decimal maximo { get; set; }
    public decimal minimo { get; set; }
    public string nomarticulo { get; set; }
    public string nomarticulobasevariante { get; set; }
    public string nombrepres { get; set; }
    public string nombrepresembalaje { get; set; }
    public string nombreProducto { get; set; }
    public string nomgrupo { get; set; }
    public string nomlinea { get; set; }
    public string nommarca { get; set; }
    public string nomproveedor { get; set; }
    public string pediprovBodegaCodigo { get; set; }
    public ERP.Entities.pediprovdet pediprovdet { get; set; }
    /// <summary>
    /// Declared as IList but initialised to a List. Clone copies this reference, so adding to a
    /// clone's list also changes the original's list until one of them gets a new list.
    /// </summary>
    public IList<ERP.Entities.Results.PediprovdetCantidadBodegaOrdenCompraResult> PediprovdetCantidadesBodegasOrdenCompraResult { get; set; } = new List<ERP.Entities.Results.PediprovdetCantidadBodegaOrdenCompraResult>();
    public int presentaembalajeID { get; set; }
    public ERP.Entities.produ produ { get; set; }
    public string proveedorID { get; set; }
    public decimal saldocant { get; set; }
    public decimal saldocantembalaje { get; set; }
    public bool sel { get; set; }
    /// <summary>
    /// This is kept separately from costocompra; nothing in this class derives one from the other.
    /// </summary>
    public decimal VrCostoCompraConIVA { get; set; }

    /// <summary>A shallow copy of the line (the same pediprovdet and warehouse splits until the caller replaces them).</summary>
    public PediprovdetResult Clone() => (PediprovdetResult)MemberwiseClone();
}
