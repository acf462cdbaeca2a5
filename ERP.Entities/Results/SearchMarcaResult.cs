/*
 * Holds a brand's code and name, with a Seleccionado flag.
 */
namespace ERP.Entities.Results;

public partial class SearchMarcaResult
{
    public string Codigo { get; set; }
    public string Nombre { get; set; }
    public bool Seleccionado { get; set; }
}
