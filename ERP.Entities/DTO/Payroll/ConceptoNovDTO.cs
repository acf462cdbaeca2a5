/*
 * Carries a conceptonov entity with flat fields about a related document (id, area, tercero,
 * total, annulled flag), the employee and concept class, plus a dependent conceptonomina list that
 * starts null.
 */
namespace ERP.Entities.DTO.Payroll;

public partial class ConceptoNovDTO
{
    public bool anuladodocrela { get; set; }
    public int areadatosdocrelaID { get; set; }
    public string claseconceptonomina { get; set; }
    public conceptonov conceptonov { get; set; }
    public List<conceptonomina> ConceptosDependientes { get; set; }
    public int docrelaID { get; set; }
    public string empleadoID { get; set; }
    public string tercerodocrelaID { get; set; }
    public decimal? vrtotaldocrela { get; set; }
}
