/*
 * Wraps one conceptofijo entity in a single property, null until assigned.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ConceptoFijoDTO
{
    public conceptofijo conceptofijo { get; set; }
}
