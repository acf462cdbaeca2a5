/*
 * Flat holder for one promocion, with no logic.
 */
namespace ERP.Entities.Mobile;

public partial class promocion
{
    public int id { get; set; }
    public bool activa { get; set; }
    public bool acumulable { get; set; }
    public bool dom { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime? fdesde { get; set; }
    /// <summary>
    /// fhasta is a string while fdesde is a nullable DateTime, so the two are not compared here.
    /// </summary>
    public string fhasta { get; set; }
    public DateTime fupdate { get; set; }
    public string hdesde { get; set; }
    public string hhasta { get; set; }
    public bool jue { get; set; }
    /// <summary>
    /// lun is a string, while mar through dom are bools, so lun does not work as a simple flag like
    /// the others.
    /// </summary>
    public string lun { get; set; }
    public bool mar { get; set; }
    public bool mie { get; set; }
    public string nombre { get; set; }
    public bool sab { get; set; }
    public string tipobeneficio { get; set; }
    public bool vie { get; set; }
    public decimal VrVeneficioDefinitivo { get; set; }
}
