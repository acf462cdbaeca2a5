namespace ERP.Entities.Mobile.DTO;

public partial class documentoDTO
{
    public decimal CloneTo { get; set; }
    public int estado { get; set; }
    public int id { get; set; }
    public List<object> Itarts { get; set; }
    public List<object> Itcontabs { get; set; }
    public List<object> Itfpagos { get; set; }
}
