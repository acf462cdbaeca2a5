// hand-written: mapped by ERP.Mappers.EntityToDtoProfile (020); members pair with the entity members named there.
namespace ERP.Entities.DTO;

public partial class SalesHeaderDto
{
    public int Id { get; set; }
    public string SalesType { get; set; }
    public string SalesNumber { get; set; }
    public DateTime SalesDate { get; set; }
    public bool IsCanceled { get; set; }
    public string Observation { get; set; }
    public string ExternalNumber { get; set; }
    /// <summary>
    /// ProgramId is the only nullable member; every other link is a plain string code or the int
    /// Id.
    /// </summary>
    public int? ProgramId { get; set; }
    /// <summary>
    /// SubTotalAmount, VATAmount and TotalAmount are stored as given; nothing here recomputes them
    /// from ProductLines, so they can differ from the lines' sums.
    /// </summary>
    public decimal SubTotalAmount { get; set; }
    public decimal VATAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public int Status { get; set; }
    public string ExtraData { get; set; }
    public string PriceListCode { get; set; }
    public string CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string SalesPersonId { get; set; }
    public string CentralCostCode { get; set; }
    public string DataAreaCode { get; set; }
    /// <summary>
    /// ProductLines and PaymentLines start null; check before enumerating or adding.
    /// </summary>
    public List<SalesProductLineDto> ProductLines { get; set; }
    public List<SalesPaymentLineDto> PaymentLines { get; set; }
}
