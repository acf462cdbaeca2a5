namespace ERP.Entities.Results.Article;

public partial class ArtValorAtributoArticuloMaestroResult
{
    public string artvaloratributoarticulomaestro { get; set; }
    public int atributoID { get; set; }
    public int tipoatributoID { get; set; }
    public int valorID { get; set; }
}
