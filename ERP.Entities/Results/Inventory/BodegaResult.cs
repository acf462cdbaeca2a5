namespace ERP.Entities.Results.Inventory;

public partial class BodegaResult
{
    public string articulo { get; set; }
    public int artkits_kitID { get; set; }
    public string codigo { get; set; }
    public string presentacion { get; set; }
    public string producto { get; set; }
}
