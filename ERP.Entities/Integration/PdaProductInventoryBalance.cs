namespace ERP.Entities.Integration;

/// <summary>An article's stock in a warehouse for the mobile devices, as the integration API sends and receives it (table pdasincrosaldosart).</summary>
public class PdaProductInventoryBalance
{
    public int id { get; set; }
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal? cantidad { get; set; }
    public string codpda { get; set; }
}
