/*
 * Search row with pregunta and respuesta text, an estado string, nomusucreo and nomusuresponsa
 * names, and a nullable logfechacreo date.
 */
namespace ERP.Entities.Results.CRM;

public partial class FaqSearchResult
{
    public string estado { get; set; }
    public int id { get; set; }
    public DateTime? logfechacreo { get; set; }
    public string nomusucreo { get; set; }
    public string nomusuresponsa { get; set; }
    public string pregunta { get; set; }
    public string respuesta { get; set; }
}
