namespace ERP.Entities.Results.CEDI;

public partial class PlaniEntregaDetResult
{
    public bool documentID { get; set; }
    public int id { get; set; }
    public List<object> ItartsContieneIds { get; set; } = new List<object>();
    public string observac { get; set; }
    public string serviciotransporte { get; set; }
    public string tipoempaque { get; set; }
}
