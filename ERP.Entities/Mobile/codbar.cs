/*
 * Flat holder linking a codbarra string to an articuloID with a decimal cantidad; presentacionID
 * is nullable, while generado and mercancia are ints that default to zero.
 */
namespace ERP.Entities.Mobile;

public partial class codbar
{
    public int id { get; set; }
    public string articuloID { get; set; }
    public decimal cantidad { get; set; }
    public string codbarra { get; set; }
    public string codigo { get; set; }
    public int empresaID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public int generado { get; set; }
    public int mercancia { get; set; }
    public int? presentacionID { get; set; }
}
