// hand-written
namespace ERP.Entities.DTO.Results;

public partial class SalesOrderLineStatusResult
{
    public string ExtraData { get; set; }
    public int Id { get; set; }
    public int Position { get; set; }
    public string ProductVariantId { get; set; }
    public string SalesHeaderId { get; set; }
    public string SalesOrderNumber { get; set; }
    /// <summary>
    /// Status is a bare int with its text carried separately in StatusName; nothing here ties the
    /// two together.
    /// </summary>
    public int Status { get; set; }
    public DateTime StatusDate { get; set; }
    public string StatusName { get; set; }
}
