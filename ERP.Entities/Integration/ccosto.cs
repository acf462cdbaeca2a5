namespace ERP.Entities.Integration;

public partial class ccosto
{
    public string codigo { get; set; }
}
