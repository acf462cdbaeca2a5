/*
 * Data holder for a tercero record: identity and name parts, contact and address fields, a set of
 * boolean role flags, tax and pricing settings, and links to other records by key. The only
 * collection is tervend_cliente, which starts as an empty list, so a newly built object can be
 * iterated or added to without a null check. Assigning null to it would replace that list. Keys
 * are mostly strings, but barrioID is int?, empresaID is int and tercerobaseID is long?, so null
 * on the nullable ones means no link.
 */
namespace ERP.Entities.Mobile;

public partial class tercero
{
    public string id { get; set; }
    public string apellido1 { get; set; }
    public string apellido2 { get; set; }
    public int? barrioID { get; set; }
    public string ccostoID { get; set; }
    public string ciudadID { get; set; }
    public string claseid { get; set; }
    public string claseter { get; set; }
    public string codigo { get; set; }
    public string condipagoID { get; set; }
    public string creadopor { get; set; }
    public string datosextra { get; set; }
    public string digver { get; set; }
    public string direccion { get; set; }
    public string direccion2 { get; set; }
    public string email { get; set; }
    public int empresaID { get; set; }
    public bool escaja { get; set; }
    public bool escliente { get; set; }
    public bool esempleado { get; set; }
    public bool esparafiscal { get; set; }
    public bool espension { get; set; }
    public bool esrepvend { get; set; }
    public bool esriesgo { get; set; }
    public bool essalud { get; set; }
    public bool esvendedor { get; set; }
    /// <summary>
    /// factorprecio is a plain decimal, so an unset value is 0, not null.
    /// </summary>
    public decimal factorprecio { get; set; }
    /// <summary>
    /// fcreo, fechacreacion and fupdate are separate non-nullable dates; each defaults to
    /// DateTime.MinValue when not set.
    /// </summary>
    public DateTime fcreo { get; set; }
    public DateTime fechacreacion { get; set; }
    public DateTime fupdate { get; set; }
    public bool grancontr { get; set; }
    public string idpadre { get; set; }
    public bool inactivo { get; set; }
    public string movil { get; set; }
    public bool noiva { get; set; }
    public string nombre { get; set; }
    public string nombre2 { get; set; }
    public string nombrec { get; set; }
    public string nombrecompleto { get; set; }
    public string observa { get; set; }
    public bool perjuridic { get; set; }
    public string postcode { get; set; }
    public string regimen { get; set; }
    public bool regimensimpletributacion { get; set; }
    public string repvend { get; set; }
    public string repvendID { get; set; }
    public bool retefte { get; set; }
    public string retefteventaID { get; set; }
    public bool retetodo { get; set; }
    public string sitioweb { get; set; }
    public string taricaID { get; set; }
    public string telefono { get; set; }
    public string telefono2 { get; set; }
    public long? tercerobaseID { get; set; }
    public List<tervend> tervend_cliente { get; set; } = new List<tervend>();
    public string tipoctabanco { get; set; }
}
