/*
 * Search row of codigo and detalle, with a Seleccionado flag.
 */
namespace ERP.Entities.Results;

public partial class FindArticulo_Result
{
    public string codigo { get; set; }
    public string detalle { get; set; }
    public bool Seleccionado { get; set; }
}
