/*
 * Flat holder keyed by string codigo, with three tiers of plazo and dtofin values (plain, 2 and
 * 3); cupo is an int, while the dtofin fields and diastolerancia are decimal.
 */
namespace ERP.Entities.Mobile;

public partial class condipago
{
    public string codigo { get; set; }
    public bool acumuladtofin { get; set; }
    public int cupo { get; set; }
    public decimal diastolerancia { get; set; }
    public decimal dtofin { get; set; }
    public decimal dtofin2 { get; set; }
    public decimal dtofin3 { get; set; }
    public DateTime fcreo { get; set; }
    public string fpagoID { get; set; }
    public DateTime fupdate { get; set; }
    public string nombre { get; set; }
    public int plazo { get; set; }
    public int plazo2 { get; set; }
    public int plazo3 { get; set; }
}
