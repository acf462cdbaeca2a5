/*
 * Row per contratoID with an id, a nullable valor, and non-nullable valorcredito and valorfijo
 * amounts.
 */
namespace ERP.Entities.Results;

public partial class NomiSaldoPrestamosDCEmpleados_Result
{
    public int contratoID { get; set; }
    public int id { get; set; }
    public decimal? valor { get; set; }
    public decimal valorcredito { get; set; }
    public decimal valorfijo { get; set; }
}
