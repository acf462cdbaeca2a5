namespace ERP.Entities.DTO;

public partial class SalesPaymentLineDto
{
    public decimal Amount { get; set; }
    public int Id { get; set; }
    public int PaymentMethodId { get; set; }
    public int Position { get; set; }
    public int SalesHeaderId { get; set; }
}
