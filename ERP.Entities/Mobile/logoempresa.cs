namespace ERP.Entities.Mobile;

public partial class logoempresa
{
    public int id { get; set; }
    public int empresaID { get; set; }
    public byte[] logo { get; set; }
}
