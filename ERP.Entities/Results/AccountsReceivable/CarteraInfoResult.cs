namespace ERP.Entities.Results.AccountsReceivable;

public partial class CarteraInfoResult
{
    public string Calificacion { get; set; }
    public string CarteraVencida { get; set; }
    public decimal Cupo { get; set; }
    public string Cupodisponible { get; set; }
}
