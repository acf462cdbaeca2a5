namespace ERP.Entities.Integration;

public partial class CtasIngreDev
{

}
