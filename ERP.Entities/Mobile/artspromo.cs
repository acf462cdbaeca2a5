/*
 * Flat holder of string keys (articuloID, bodegaID, grupoID, lineaID, listprecioID, marcaID,
 * proveedorID) beside int keys; promocionID is nullable, while articulobasevarianteID defaults to
 * zero.
 */
namespace ERP.Entities.Mobile;

public partial class artspromo
{
    public int id { get; set; }
    public int articulobasevarianteID { get; set; }
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string grupoID { get; set; }
    public string lineaID { get; set; }
    public string listprecioID { get; set; }
    public string marcaID { get; set; }
    public int? promocionID { get; set; }
    public string proveedorID { get; set; }
}
