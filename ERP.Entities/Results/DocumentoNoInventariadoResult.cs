namespace ERP.Entities.Results;

public partial class DocumentoNoInventariadoResult
{
    public bool anulado { get; set; }
    public int DocumentoID { get; set; }
    public string EstadoOperacion { get; set; }
    public DateTime Fecha { get; set; }
    public DateTime fecha { get; set; }
    public int id { get; set; }
    public bool Imputado { get; set; }
    public string Item1 { get; set; }
    public string Item2 { get; set; }
    public string Item3 { get; set; }
}
