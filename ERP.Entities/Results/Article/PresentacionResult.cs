namespace ERP.Entities.Results.Article;

public partial class PresentacionResult
{
    public string articuloID { get; set; }
    public bool esembalaje { get; set; }
    public decimal factor { get; set; }
    public List<object> grupos { get; set; }
    public int id { get; set; }
    public int modeloprecioID { get; set; }
    public string nombrepres { get; set; }
    public decimal precio { get; set; }
    public string predet { get; set; }
    public bool sel { get; set; }
    public decimal vrcostopromedio { get; set; }
}
