namespace ERP.Entities.Integration;

public partial class grupoctas
{
    public decimal CloneTo { get; set; }
    public List<CtasIngreDev> CtasIngreDevs { get; set; }
    public int id { get; set; }
}
