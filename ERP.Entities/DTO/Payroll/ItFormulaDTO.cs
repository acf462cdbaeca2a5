/*
 * Bundles a formula, an itformula and the formutieneconcepto flag.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ItFormulaDTO
{
    public formula formula { get; set; }
    public bool formutieneconcepto { get; set; }
    public itformula itformula { get; set; }
}
