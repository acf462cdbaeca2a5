namespace ERP.Entities.Results.Article;

public partial class ArtOpcionesValorTextoAtributo_Result
{
    public int atributoID { get; set; }
    public int tipoatributoID { get; set; }
}
