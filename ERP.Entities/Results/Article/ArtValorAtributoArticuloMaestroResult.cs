namespace ERP.Entities.Results.Article;

public partial class ArtValorAtributoArticuloMaestroResult
{
    public bool artvaloratributoarticulomaestro { get; set; }
    public int atributoID { get; set; }
    public int valorID { get; set; }
}
