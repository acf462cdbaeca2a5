namespace ERP.Entities.Results.Payroll;

/// <summary>A payroll withholding limit (table limite): its value for a class and/or subclass of the withholding concepts, a percentage as a fraction or a count of UVT.</summary>
public partial class LimiteResult
{
    public int? claseid { get; set; }
    public int? subclaseid { get; set; }
    public decimal valor { get; set; }
}
