// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class SupplierPurchaseAgreementDto
{
    public int Id { get; set; }
    public string SupplierIdenticationNumber { get; set; }
    public string SupplierName { get; set; }
    public string SupplierReference { get; set; }
    public bool IsActive { get; set; }
    public decimal CostAmount { get; set; }
    public decimal ShippingCost { get; set; }
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
}
