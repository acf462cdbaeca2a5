/*
 * Pairs an integer id with a name as plain settable properties.
 */
namespace ERP.Entities.Integration;

public partial class EstadoDocumento
{
    public int id { get; set; }
    public string nombre { get; set; }
}
