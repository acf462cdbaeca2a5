namespace ERP.Entities.Results.CRM;

public partial class IncidenciaSearchResult
{
    public bool descripcion { get; set; }
    public bool id { get; set; }
    public string logfechacreo { get; set; }
    public bool nomcliente { get; set; }
    public bool nomcontacto { get; set; }
    public bool nomestado { get; set; }
    public bool nomresolucion { get; set; }
    public bool nomusucreo { get; set; }
    public string nomusuresponsa { get; set; }
    public bool solucion { get; set; }
    public bool titulo { get; set; }
}
