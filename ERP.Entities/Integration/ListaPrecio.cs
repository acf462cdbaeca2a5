/*
 * Plain data holder with one string property, null until assigned.
 */
namespace ERP.Entities.Integration;

public partial class ListaPrecio
{
    public string codigo { get; set; }
}
