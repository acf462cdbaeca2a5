/*
 * Holds one article line for a supplier order: the article and rotation warehouse keys, the
 * article, packing, group, line and brand names, and the quantities, net sales, average sales,
 * stock, minimum, maximum, packing factor and last purchase cost.
 */
namespace ERP.Entities.Results;

public partial class PedProv_Result
{
    public string articuloID { get; set; }
    public string bodegarotacionID { get; set; }
    /// <summary>
    /// Every numeric field here is decimal?, so any of them may be null. Arithmetic on a null
    /// operand yields null unless it is coalesced first.
    /// </summary>
    public decimal? cantidadpres { get; set; }
    public decimal? cantidadpressugerida { get; set; }
    public decimal? cantpromvta { get; set; }
    public decimal? cantventaneta { get; set; }
    public decimal? factorembalaje { get; set; }
    public decimal? Maximo { get; set; }
    public decimal? Minimo { get; set; }
    public string nomarticulo { get; set; }
    public string nombrepresembalaje { get; set; }
    public string nomgrupo { get; set; }
    public string nomlinea { get; set; }
    public string nommarca { get; set; }
    public decimal? SaldoCant { get; set; }
    public decimal? ultcostocompra { get; set; }
}
