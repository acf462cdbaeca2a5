namespace ERP.Entities.Results;

public partial class FiltroBodegaSaldoRotacionResult
{
    public string BodegaFiltro { get; set; }
    public int BodegaRecepcionID { get; set; }
    public bool Seleccionado { get; set; }
}
