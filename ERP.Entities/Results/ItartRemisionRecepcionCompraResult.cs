/*
 * Row with an int id, documentoID, proveedorID, a decimal cantidadpres and a seleccion flag.
 */
namespace ERP.Entities.Results;

public partial class ItartRemisionRecepcionCompraResult
{
    public decimal cantidadpres { get; set; }
    public int documentoID { get; set; }
    public int id { get; set; }
    public string proveedorID { get; set; }
    public bool seleccion { get; set; }
}
