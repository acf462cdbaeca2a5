/*
 * Flat holder tying a presentacion to an articuloID; factor is a nullable decimal, so null differs
 * from zero, and predet is a plain bool.
 */
namespace ERP.Entities.Mobile;

public partial class presentacion
{
    public int id { get; set; }
    public string articuloID { get; set; }
    public bool esembalaje { get; set; }
    public decimal? factor { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string modifipor { get; set; }
    public string nombrepres { get; set; }
    public bool predet { get; set; }
}
