/*
 * Flat row for one payroll item: concept, contract, document, period start, dates and amounts.
 * valor is required; the other figures are nullable.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ItnomiResult
{
    /// <summary>
    /// The @ prefix lets the C# keyword base serve as the property name; elsewhere it is read as
    /// base.
    /// </summary>
    public decimal? @base { get; set; }
    public decimal? cantdiaslab { get; set; }
    public string clasecn { get; set; }
    public string conceptoID { get; set; }
    public int contratoID { get; set; }
    public decimal? dias { get; set; }
    public int documentID { get; set; }
    public DateTime? fecha { get; set; }
    public DateTime FechaInicioPeriodonomi { get; set; }
    public string NombreConcepto { get; set; }
    public string Numero { get; set; }
    public decimal? porcen { get; set; }
    public string subclasecn { get; set; }
    public string Tipo { get; set; }
    public decimal valor { get; set; }
}
