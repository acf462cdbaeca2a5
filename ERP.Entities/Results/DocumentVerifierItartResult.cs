/*
 * Line of DocumentVerifierResult.Itarts: an articuloID with a decimal SaldoB.
 */
namespace ERP.Entities.Results;

public partial class DocumentVerifierItartResult
{
    public string articuloID { get; set; }
    public decimal SaldoB { get; set; }
}
