/*
 * Result with articuloID, nombrepres, a nullable decimal factor, and the esembalaje and predet
 * flags.
 */
namespace ERP.Entities.Results.Article;

public partial class PresentacionResult
{
    public string articuloID { get; set; }
    public bool esembalaje { get; set; }
    public decimal? factor { get; set; }
    public int id { get; set; }
    public string nombrepres { get; set; }
    public bool predet { get; set; }
}
