// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class SalesPaymentLineDto
{
    public int Id { get; set; }
    public int SalesHeaderId { get; set; }
    public int Position { get; set; }
    public string PaymentMethodId { get; set; }
    public decimal Amount { get; set; }
}
