namespace ERP.Entities.Results.Article;

public partial class ArtOpcionesValorTipoAtributoResult
{
    public bool artopcionvalortipoatributo { get; set; }
}
