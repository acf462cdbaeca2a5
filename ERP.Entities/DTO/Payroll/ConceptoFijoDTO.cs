namespace ERP.Entities.DTO.Payroll;

public partial class ConceptoFijoDTO
{
    public int conceptofijo { get; set; }
    public string conceptonomina { get; set; }
    public string conceptonov { get; set; }
}
