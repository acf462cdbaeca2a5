/*
 * Result with articuloID, proveedorID, an int variant id, orden and fechadesde. vrcosto is
 * nullable, but VrUCompra is not.
 */
namespace ERP.Entities.Results.Article;

public partial class ProvArtResult
{
    public int artbasevarianteID { get; set; }
    public string articuloID { get; set; }
    public DateTime fechadesde { get; set; }
    public int orden { get; set; }
    /// <summary>
    /// pIvaArt is a string, not a decimal like the piva fields elsewhere.
    /// </summary>
    public string pIvaArt { get; set; }
    public string proveedorID { get; set; }
    public decimal? vrcosto { get; set; }
    public decimal VrUCompra { get; set; }
}
