namespace ERP.Entities.Results.Article;

public partial class ArtValorAtributoArticuloMaestroResult
{
    public string artvaloratributoarticulomaestro { get; set; }
    public bool atributoID { get; set; }
    public int valorID { get; set; }
}
