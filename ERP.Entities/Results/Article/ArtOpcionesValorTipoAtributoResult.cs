namespace ERP.Entities.Results.Article;

/// <summary>A text option of an attribute type, holding the option entity it shows and edits.</summary>
public partial class ArtOpcionesValorTipoAtributoResult
{
    public ArtOpcionesValorTipoAtributoResult() { }

    public ArtOpcionesValorTipoAtributoResult(artopcionesvalortipoatributo artopcionvalortipoatributo)
    {
        this.artopcionvalortipoatributo = artopcionvalortipoatributo;
    }

    public artopcionesvalortipoatributo artopcionvalortipoatributo { get; set; }
}
