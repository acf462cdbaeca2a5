/*
 * Flat holder for an articuloID, a kitID and a decimal cantidad, plus a nullable valor that stays
 * null when unset.
 */
namespace ERP.Entities.Mobile;

public partial class artkit
{
    public int id { get; set; }
    public string articuloID { get; set; }
    public decimal cantidad { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fechacreacion { get; set; }
    public DateTime fupdate { get; set; }
    public string kitID { get; set; }
    public decimal? valor { get; set; }
}
