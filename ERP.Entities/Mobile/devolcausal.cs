/*
 * Plain holder of an int id and a string codigo.
 */
namespace ERP.Entities.Mobile;

public partial class devolcausal
{
    public int id { get; set; }
    public string codigo { get; set; }
}
