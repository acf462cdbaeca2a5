/*
 * Wraps one conceptonomina entity in a single property, null until assigned.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ConceptoNomiDTO
{
    public conceptonomina conceptonomina { get; set; }
}
