/*
 * An id and nombrecompleto pair plus a Seleccionado flag, false by default.
 */
namespace ERP.Entities.DTO;

public partial class vendedorDTO
{
    public string id { get; set; }
    public string nombrecompleto { get; set; }
    public bool Seleccionado { get; set; }
}
