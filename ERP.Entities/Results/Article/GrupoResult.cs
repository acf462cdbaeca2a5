namespace ERP.Entities.Results.Article;

public partial class GrupoResult
{

}
