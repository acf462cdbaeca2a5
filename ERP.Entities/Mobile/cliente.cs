/*
 * Flat holder for one cliente, keyed by a string id rather than a number.
 */
namespace ERP.Entities.Mobile;

public partial class cliente
{
    public string id { get; set; }
    public bool aplicafactorprecio { get; set; }
    public bool cambiaprecio { get; set; }
    /// <summary>
    /// cupo is decimal but cupo2 is int, so the two are kept separately and neither is converted
    /// into the other here.
    /// </summary>
    public decimal cupo { get; set; }
    public int cupo2 { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public string IdToDelete { get; set; }
    public bool inactivo { get; set; }
    public string listprecioID { get; set; }
    public bool permcartvencidatmp { get; set; }
    public int plazo { get; set; }
    public string zonaID { get; set; }
}
