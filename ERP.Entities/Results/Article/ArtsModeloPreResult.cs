namespace ERP.Entities.Results.Article;

public partial class ArtsModeloPreResult
{
    public string articuloID { get; set; }
    public decimal factor { get; set; }
    public decimal factor2 { get; set; }
    public string grupoID { get; set; }
    public string lineaID { get; set; }
    public string listprecioID { get; set; }
    public string marcaID { get; set; }
    public int modelopreID { get; set; }
    public bool tomarputilidadprecio { get; set; }

    /// <summary>A link with no article, brand, line or group applies to every article.</summary>
    public bool TodosLosArts() => articuloID == null && marcaID == null && lineaID == null && grupoID == null;
}
