/*
 * Four fixed account-group classes, each a CodNom built from a stored code and a display name;
 * every code repeats its field name, and no collection groups them here.
 */
namespace ERP.Constants;

/// <summary>Clase de grupo de cuentas (grupoctas.clase).</summary>
public static class ClaseGrupoCtas
{
    public static readonly CodNom ProductosManufacturadosEmpresa = new CodNom("ProductosManufacturadosEmpresa", "Productos manufacturados empresa");
    public static readonly CodNom MateriasPrimas = new CodNom("MateriasPrimas", "Materias primas");
    public static readonly CodNom ArticuloNoinventariable = new CodNom("ArticuloNoinventariable", "Articulo noinventariable");
    public static readonly CodNom MercanciasNoFabricadasEmpresa = new CodNom("MercanciasNoFabricadasEmpresa", "Mercancias no fabricadas empresa");
}
