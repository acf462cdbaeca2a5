namespace ERP.Entities.Results.Article;

public partial class ArtOpcionesValorTipoAtributoResult
{
    public string artopcionvalortipoatributo { get; set; }
}
