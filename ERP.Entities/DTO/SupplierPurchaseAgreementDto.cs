namespace ERP.Entities.DTO;

public partial class SupplierPurchaseAgreementDto
{
    public string CostAmount { get; set; }
    public DateTime FromDate { get; set; }
    public int Id { get; set; }
    public bool IsActive { get; set; }
    public string ShippingCost { get; set; }
    public string SupplierIdenticationNumber { get; set; }
    public string SupplierName { get; set; }
    public string SupplierReference { get; set; }
    public DateTime ToDate { get; set; }
}
