/*
 * Result with an int id and nombre, plus paired code and name strings: metodocalc with
 * metodocalcnom, and tipocostobase with tipocostobasenom.
 */
namespace ERP.Entities.Results.Article;

public partial class ModeloPrecioResult
{
    public int factorredondeo { get; set; }
    public string formularedondeo { get; set; }
    public int id { get; set; }
    public string metodocalc { get; set; }
    public string metodocalcnom { get; set; }
    public string nombre { get; set; }
    public string tipocostobase { get; set; }
    public string tipocostobasenom { get; set; }
}
