namespace ERP.Entities.Integration;

public partial class Linea
{
    public decimal CloneTo { get; set; }
    public string codigo { get; set; }
}
