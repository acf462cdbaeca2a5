namespace ERP.Entities.DTO;

public partial class ConceptoNomiDTO
{
    public string conceptofijo { get; set; }
    public string conceptonomina { get; set; }
}
