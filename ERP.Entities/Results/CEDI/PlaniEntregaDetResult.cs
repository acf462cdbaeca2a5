namespace ERP.Entities.Results.CEDI;

public partial class PlaniEntregaDetResult
{
    public decimal CloneTo { get; set; }
    public int documentID { get; set; }
    public string documento { get; set; }
    public bool estado { get; set; }
    public int id { get; set; }
    public int itartID { get; set; }
    public List<object> ItartsContieneIds { get; set; }
    public int? ItPedRelaDocCediItOrdCompraID { get; set; }
    public string observac { get; set; }
    public string serviciotransporte { get; set; }
    public string tipoempaque { get; set; }
}
