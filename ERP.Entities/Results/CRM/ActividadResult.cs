namespace ERP.Entities.Results.CRM;

public partial class ActividadResult
{
    public bool asunto { get; set; }
    public bool descripcion { get; set; }
    public bool emailcliente { get; set; }
    public bool emailresponsa { get; set; }
    public bool estado { get; set; }
    public DateTime fechainicio { get; set; }
    public int id { get; set; }
    public DateTime? logfecreo { get; set; }
    public bool nomresponsable { get; set; }
    public bool notificarporemail { get; set; }
    public bool relacionadocon { get; set; }
    public bool tipo { get; set; }
}
