/*
 * Result holding an int id together with an int tipoatributoID.
 */
namespace ERP.Entities.Results.Article;

public partial class ArtAtributoBusquedaResult
{
    public int id { get; set; }
    public int tipoatributoID { get; set; }
}
