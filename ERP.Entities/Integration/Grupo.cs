/*
 * Wraps a single string code as a settable property, with no logic.
 */
namespace ERP.Entities.Integration;

public partial class Grupo
{
    public string codigo { get; set; }
}
