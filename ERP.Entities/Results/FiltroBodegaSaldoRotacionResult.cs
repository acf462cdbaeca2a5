namespace ERP.Entities.Results;

public partial class FiltroBodegaSaldoRotacionResult
{
    public string BodegaFiltro { get; set; }
    public string BodegaRecepcionID { get; set; }
    public bool Seleccionado { get; set; }
}
