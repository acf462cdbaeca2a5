/*
 * Declares a string code and a boolean flag as plain settable properties.
 */
namespace ERP.Entities.Integration;

public partial class Articulo
{
    public string codigo { get; set; }
    public bool existe { get; set; }
}
