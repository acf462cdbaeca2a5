namespace ERP.Entities.DTO;

public partial class documentoDTO
{

}
