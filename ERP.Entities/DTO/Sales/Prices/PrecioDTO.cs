/*
 * Wraps a precio entity with the figures shown around it: vrprecioanterior and vrprecionuevo, a
 * tendencia label with its percentage, base cost with and without VAT, and the sel flag. All
 * amounts are non-nullable decimals, so unset ones read as zero.
 */
namespace ERP.Entities.DTO.Sales.Prices;

public partial class PrecioDTO
{
    public decimal CompraPdtoCondicionado { get; set; }
    public decimal costobase { get; set; }
    public int factorpres { get; set; }
    public decimal impconsumoArticulo { get; set; }
    public ERP.Entities.Results.Article.ModeloPrecioResult ModelPrecioResult { get; set; }
    public string nomarticulo { get; set; }
    public string nomlistprecio { get; set; }
    public string nompresentacion { get; set; }
    public decimal pivaarticulo { get; set; }
    public ERP.Entities.precio precio { get; set; }
    public bool sel { get; set; }
    public string tendencia { get; set; }
    public decimal vrcostobaseconIVA { get; set; }
    public decimal vrPorcenTendencia { get; set; }
    public decimal vrprecioanterior { get; set; }
    public decimal vrprecionuevo { get; set; }
}
