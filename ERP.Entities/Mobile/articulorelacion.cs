/*
 * Flat holder whose articuloID, articulo1ID and articulo2ID are three independent strings;
 * articulotiporelacionID is nullable, while tipo and stockInd default to zero.
 */
namespace ERP.Entities.Mobile;

public partial class articulorelacion
{
    public int id { get; set; }
    public string articulo1ID { get; set; }
    public string articulo2ID { get; set; }
    public string articuloID { get; set; }
    public string articulon1 { get; set; }
    public int? articulotiporelacionID { get; set; }
    public int stockInd { get; set; }
    public string TargetOps { get; set; }
    public int tipo { get; set; }
}
