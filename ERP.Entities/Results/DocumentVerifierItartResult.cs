namespace ERP.Entities.Results;

public partial class DocumentVerifierItartResult
{
    public int articuloID { get; set; }
    public decimal SaldoB { get; set; }
}
