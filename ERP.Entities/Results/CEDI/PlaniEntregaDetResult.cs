namespace ERP.Entities.Results.CEDI;

/// <summary>A line of a delivery sheet: a sales order with the items it carries, the transport service and the packing.</summary>
public partial class PlaniEntregaDetResult
{
    public int documentID { get; set; }
    public int id { get; set; }
    public List<int> ItartsContieneIds { get; set; } = new List<int>();
    /// <summary>The item ids as stored (planientregadt.itartidscontiene, a JSON list).</summary>
    public string itartcontieneidscad { get; set; }
    public string observac { get; set; }
    public int serviciotransporte { get; set; }
    public int tipoempaque { get; set; }
    /// <summary>Position of the order in the sheet, its weight and value (copied into planientregadt).</summary>
    public int orden { get; set; }
    public decimal pesodoc { get; set; }
    public decimal vrtotaldoc { get; set; }
}
