namespace ERP.Entities.Integration;

public partial class Grupo
{
    public decimal CloneTo { get; set; }
    public string codigo { get; set; }
}
