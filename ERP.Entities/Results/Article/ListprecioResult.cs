namespace ERP.Entities.Results.Article;

public partial class ListprecioResult
{
    public object codigo { get; set; }
    public int modeloprecioID { get; set; }
    public string nombre { get; set; }
}
