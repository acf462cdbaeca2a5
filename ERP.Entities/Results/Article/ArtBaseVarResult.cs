namespace ERP.Entities.Results.Article;

public partial class ArtBaseVarResult
{
    public int artbasevarianteID { get; set; }
    public string articuloID { get; set; }
    public decimal PrecioUnit { get; set; }
    public string ProveedorIDCas { get; set; }
    public string RefPrimaria { get; set; }
}
