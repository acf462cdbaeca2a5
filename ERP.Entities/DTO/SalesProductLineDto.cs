// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class SalesProductLineDto
{
    public int Id { get; set; }
    /// <summary>
    /// SalesHeaderId is an int matching SalesHeaderDto.Id, whereas SalesOrderLineStatusResult
    /// carries it as a string.
    /// </summary>
    public int SalesHeaderId { get; set; }
    public int Position { get; set; }
    public string ProductVariantId { get; set; }
    public decimal UomFactor { get; set; }
    public decimal UomQty { get; set; }
    public decimal Weight { get; set; }
    public decimal UnitPrice { get; set; }
    public decimal UnitAmount { get; set; }
    /// <summary>
    /// LineTotalAmount, VATAmount and DiscountAmount are stored, not computed from UnitPrice,
    /// UomQty and the percentages, so they can disagree if only some are set.
    /// </summary>
    public decimal LineTotalAmount { get; set; }
    public int? TaxGroupID { get; set; }
    public string VATId { get; set; }
    public decimal VATPercent { get; set; }
    public decimal VATAmount { get; set; }
    public decimal DiscountPercent { get; set; }
    public decimal DiscountAmount { get; set; }
    public decimal SpecialDiscountPercent { get; set; }
    public string WarehouseId { get; set; }
    /// <summary>
    /// Status is a short here but an int on SalesHeaderDto; StatusDate is nullable.
    /// </summary>
    public short Status { get; set; }
    public DateTime? StatusDate { get; set; }
    public string ExtraData { get; set; }
    public string PriceListCode { get; set; }
}
