namespace ERP.Entities.DTO;

public partial class SalesProductLineDto
{
    public string DiscountAmount { get; set; }
    public decimal DiscountPercent { get; set; }
    public string ExtraData { get; set; }
    public int Id { get; set; }
    public string LineTotalAmount { get; set; }
    public int Position { get; set; }
    public string PriceListCode { get; set; }
    public int ProductVariantId { get; set; }
    public int SalesHeaderId { get; set; }
    public decimal SpecialDiscountPercent { get; set; }
    public int Status { get; set; }
    public DateTime StatusDate { get; set; }
    public int TaxGroupID { get; set; }
    public string UnitAmount { get; set; }
    public string UnitPrice { get; set; }
    public string UomFactor { get; set; }
    public string UomQty { get; set; }
    public string VATAmount { get; set; }
    public int VATId { get; set; }
    public string VATPercent { get; set; }
    public int WarehouseId { get; set; }
    public decimal Weight { get; set; }
}
