namespace ERP.Entities.Results;

public partial class DocumentRevisedResult
{
    public string clasedoc { get; set; }
    public string estado { get; set; }
    public int id { get; set; }
    public List<object> Itarts { get; set; }
    public List<object> Itcontabs { get; set; }
    public List<object> Itfpagos { get; set; }
    public string numero { get; set; }
    public bool revisado { get; set; }
    public string tipo { get; set; }
}
