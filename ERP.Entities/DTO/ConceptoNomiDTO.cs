namespace ERP.Entities.DTO;

public partial class ConceptoNomiDTO
{
    public string conceptonomina { get; set; }
}
