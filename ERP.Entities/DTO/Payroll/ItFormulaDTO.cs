namespace ERP.Entities.DTO.Payroll;

public partial class ItFormulaDTO
{
    public string formula { get; set; }
    public string formutieneconcepto { get; set; }
    public string itformula { get; set; }
}
