/*
 * Pairs a code with a combo name as plain settable properties.
 */
namespace ERP.Entities.Integration;

public partial class Combo
{
    public string Codigo { get; set; }
    public string NombreCombo { get; set; }
}
