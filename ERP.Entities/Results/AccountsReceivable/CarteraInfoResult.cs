namespace ERP.Entities.Results.AccountsReceivable;

/// <summary>A customer's receivables position, read from the GetCarteraInfo procedure by column name.</summary>
public partial class CarteraInfoResult
{
    public string Calificacion { get; set; }
    public decimal CarteraVencida { get; set; }
    public decimal Cupo { get; set; }
    public decimal Cupodisponible { get; set; }
    public decimal SaldoCartera { get; set; }
    public DateTime? FechaExpira { get; set; }
    public bool PermitidoTemporalFacturarConCarteraVencida { get; set; }
}
