namespace ERP.Entities.Results.Article;

public partial class ListprecioResult
{
    public string articuloID { get; set; }
    public object codigo { get; set; }
    public List<object> grupos { get; set; }
    public int? modeloprecioID { get; set; }
    public string nombre { get; set; }
    public bool sel { get; set; }
    public decimal vrcostopromedio { get; set; }
}
