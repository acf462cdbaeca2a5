namespace ERP.Entities.Results.CRM;

/// <summary>
/// An activity (or a follow-up of a support case) as the notifications read it: subject, state, type,
/// related party, responsible user and their e-mail addresses; follow-ups carry the user, comment and date.
/// </summary>
public partial class ActividadResult
{
    public int id { get; set; }
    public string asunto { get; set; }
    public string descripcion { get; set; }
    public string emailcliente { get; set; }
    public string emailresponsa { get; set; }
    public string estado { get; set; }
    public DateTime fechainicio { get; set; }
    public DateTime? logfecreo { get; set; }
    public string nomresponsable { get; set; }
    public bool notificarporemail { get; set; }
    public string relacionadocon { get; set; }
    public string tipo { get; set; }
    public string nomusuario { get; set; }
    public string comentario { get; set; }
    public DateTime? fechacreo { get; set; }
}
