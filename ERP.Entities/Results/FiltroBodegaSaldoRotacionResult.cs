/*
 * Filter entry wrapping a BodegaSearchResult, which is null until set, with BodegaRecepcionID and
 * a Seleccionado flag.
 */
namespace ERP.Entities.Results;

public partial class FiltroBodegaSaldoRotacionResult
{
    public BodegaSearchResult BodegaFiltro { get; set; }
    public string BodegaRecepcionID { get; set; }
    public bool Seleccionado { get; set; }
}
