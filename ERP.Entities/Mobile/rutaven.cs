/*
 * Holds an int id and a vendedorID string.
 */
namespace ERP.Entities.Mobile;

public partial class rutaven
{
    public int id { get; set; }
    public string vendedorID { get; set; }
}
