/*
 * Result carrying only an int tipoatributoID, which defaults to 0.
 */
namespace ERP.Entities.Results.Article;

public partial class ArtOpcionesValorTextoAtributo_Result
{
    public int tipoatributoID { get; set; }
}
