namespace ERP.Entities.Results.CRM;

/// <summary>
/// A support case (incidencia) as its search and its e-mail notification read it: title, state,
/// resolution, client and contact (names and e-mail addresses), creator and responsible user.
/// contactoc is a comma-separated list of the ids of further contacts to notify.
/// </summary>
public partial class IncidenciaSearchResult
{
    public int id { get; set; }
    public string titulo { get; set; }
    public string descripcion { get; set; }
    public string solucion { get; set; }
    public DateTime? logfechacreo { get; set; }
    public string nomcliente { get; set; }
    public string emailcliente { get; set; }
    public string nomcontacto { get; set; }
    public string nombre1contacto { get; set; }
    public string emailcontacto { get; set; }
    public string contactoc { get; set; }
    public string nomestado { get; set; }
    public string nomresolucion { get; set; }
    public string nomusucreo { get; set; }
    public string nomusuresponsa { get; set; }
    public string emailusuresponsable { get; set; }
    public bool notificado { get; set; }
}
