/*
 * Carries canthoraslab for one ContratoID, an optional period id and SalarioBasicoAplica.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class HorasLabDTO
{
    public decimal? canthoraslab { get; set; }
    public int ContratoID { get; set; }
    public int? periodonomiID { get; set; }
    public decimal SalarioBasicoAplica { get; set; }
}
