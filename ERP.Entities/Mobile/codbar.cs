namespace ERP.Entities.Mobile;

public partial class codbar
{
    public string articuloID { get; set; }
    public decimal cantidad { get; set; }
    public string codbarra { get; set; }
    public int empresaID { get; set; }
    public int id { get; set; }
    public int presentacionID { get; set; }
}
