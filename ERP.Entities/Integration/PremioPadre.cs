/*
 * Plain data holder with two string properties, Codigo and Nombre.
 */
namespace ERP.Entities.Integration;

public partial class PremioPadre
{
    public string Codigo { get; set; }
    public string Nombre { get; set; }
}
