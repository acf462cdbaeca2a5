namespace ERP.Entities.DTO;

public partial class SalesHeaderDto
{
    public string CentralCostCode { get; set; }
    public string codigo { get; set; }
    public bool CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string DataAreaCode { get; set; }
    public string ExternalNumber { get; set; }
    public string ExtraData { get; set; }
    public int Id { get; set; }
    public bool IsCanceled { get; set; }
    public string Observation { get; set; }
    public List<object> PaymentLines { get; set; }
    public string PriceListCode { get; set; }
    public List<object> ProductLines { get; set; }
    public int ProgramId { get; set; }
    public DateTime SalesDate { get; set; }
    public string SalesNumber { get; set; }
    public bool SalesPersonId { get; set; }
    public string SalesType { get; set; }
    public int Status { get; set; }
    public decimal SubTotalAmount { get; set; }
    public decimal TotalAmount { get; set; }
    public string VATAmount { get; set; }
}
