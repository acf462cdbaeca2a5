/*
 * Flat holder for one rutavendet row, linked by a nullable rutavenID of the same type as
 * rutaven.id.
 */
namespace ERP.Entities.Mobile;

public partial class rutavendet
{
    public int id { get; set; }
    public string cada { get; set; }
    /// <summary>
    /// clienteID is a nullable int here, while cliente.id is a string.
    /// </summary>
    public int? clienteID { get; set; }
    public string diames { get; set; }
    /// <summary>
    /// diasemana is decimal, while lun through dom and diames are strings; nothing here derives any
    /// one of them from the others.
    /// </summary>
    public decimal diasemana { get; set; }
    public string dom { get; set; }
    public DateTime fechafin { get; set; }
    public DateTime fechainicio { get; set; }
    public string frecuencia { get; set; }
    public string jue { get; set; }
    public string lun { get; set; }
    public string mar { get; set; }
    public string mie { get; set; }
    public int orden { get; set; }
    public int? rutavenID { get; set; }
    public string sab { get; set; }
    public string tipoprogramacion { get; set; }
    public string vie { get; set; }
}
