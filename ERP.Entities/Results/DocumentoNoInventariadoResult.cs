/*
 * Row with DocumentoID, Fecha, an EstadoOperacion text and an Imputado flag.
 */
namespace ERP.Entities.Results;

public partial class DocumentoNoInventariadoResult
{
    public int DocumentoID { get; set; }
    public string EstadoOperacion { get; set; }
    public DateTime Fecha { get; set; }
    public bool Imputado { get; set; }
}
