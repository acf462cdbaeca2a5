namespace ERP.Entities.Results.CRM;

public partial class FaqSearchResult
{
    public string estado { get; set; }
    public int id { get; set; }
    public string logfechacreo { get; set; }
    public bool nomusucreo { get; set; }
    public bool nomusuresponsa { get; set; }
    public bool pregunta { get; set; }
    public bool respuesta { get; set; }
}
