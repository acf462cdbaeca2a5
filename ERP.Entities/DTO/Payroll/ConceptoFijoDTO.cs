namespace ERP.Entities.DTO.Payroll;

public partial class ConceptoFijoDTO
{
    public int conceptofijo { get; set; }
}
