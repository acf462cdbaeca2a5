namespace ERP.Entities.Results.CRM;

public partial class IncidenciaSearchResult
{
    public string descripcion { get; set; }
    public int id { get; set; }
    public string logfechacreo { get; set; }
    public string nomcliente { get; set; }
    public string nomcontacto { get; set; }
    public string nomestado { get; set; }
    public string nomresolucion { get; set; }
    public string nomusucreo { get; set; }
    public string nomusuresponsa { get; set; }
    public string solucion { get; set; }
    public string titulo { get; set; }
}
