namespace ERP.Entities.Results.CRM;

public partial class ActividadResult
{
    public string asunto { get; set; }
    public string descripcion { get; set; }
    public string emailcliente { get; set; }
    public string emailresponsa { get; set; }
    public string estado { get; set; }
    public DateTime fechainicio { get; set; }
    public int id { get; set; }
    public DateTime? logfecreo { get; set; }
    public string nomresponsable { get; set; }
    public bool notificarporemail { get; set; }
    public string relacionadocon { get; set; }
    public string tipo { get; set; }
}
