namespace ERP.Entities.Results.Article;

/// <summary>An attribute value of a master article, holding the entity it shows and edits.</summary>
public partial class ArtValorAtributoArticuloMaestroResult
{
    public ArtValorAtributoArticuloMaestroResult() { }

    public ArtValorAtributoArticuloMaestroResult(artvaloratributoarticulomaestro artvaloratributoarticulomaestro)
    {
        this.artvaloratributoarticulomaestro = artvaloratributoarticulomaestro;
        atributoID = artvaloratributoarticulomaestro.atributoID;
        valorID = artvaloratributoarticulomaestro.valorID;
    }

    public artvaloratributoarticulomaestro artvaloratributoarticulomaestro { get; set; }
    public int atributoID { get; set; }
    public int valorID { get; set; }
}
