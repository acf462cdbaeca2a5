namespace ERP.Entities.Results.Document;

public partial class GrupoCtasResult
{
    public string ctainventID { get; set; }
    public string ctaipoconID { get; set; }
    public List<object> CtasIngreDevResults { get; set; } = new List<object>();
    public string nombre { get; set; }
}
