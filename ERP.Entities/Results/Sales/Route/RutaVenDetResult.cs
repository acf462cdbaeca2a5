/*
 * Holds one customer entry on a sales route: the route, order and client, a date range, the
 * frequency and schedule type, and the cada, diames and diasemana fields.
 */
namespace ERP.Entities.Results.Sales.Route;

public partial class RutaVenDetResult
{
    public int id { get; set; }
    public int cada { get; set; }
    public string clienteID { get; set; }
    public string diames { get; set; }
    public decimal diasemana { get; set; }
    /// <summary>
    /// There is one bool per weekday, lun through dom. Each flag is independent, so any mix of days
    /// may be set.
    /// </summary>
    public bool dom { get; set; }
    public DateTime fechafin { get; set; }
    public DateTime fechainicio { get; set; }
    public string frecuencia { get; set; }
    public bool jue { get; set; }
    public bool lun { get; set; }
    public bool mar { get; set; }
    public bool mie { get; set; }
    public int orden { get; set; }
    public int rutavenID { get; set; }
    public bool sab { get; set; }
    public string tipoprogramacion { get; set; }
    public bool vie { get; set; }
}
