/*
 * Plain data holder with two string properties, both null until set.
 */
namespace ERP.Entities.Integration;

public partial class Marca
{
    public string codigo { get; set; }
    public string nombre { get; set; }
}
