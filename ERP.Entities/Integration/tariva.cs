/*
 * Flat data holder for one tariva record, with no logic. Account references mix types:
 * ctaivaasumidoID and ctaivaconsumoID are int, while the other cta...ID fields are strings.
 * imptoimpuestoID and impuestoID are nullable ints that stay null until set.
 */
namespace ERP.Entities.Integration;

public partial class tariva
{
    public string codigo { get; set; }
    public bool aplica_envio { get; set; }
    public decimal baseminima { get; set; }
    public string clase { get; set; }
    public string codigo_externo { get; set; }
    public bool compuesto { get; set; }
    public int ctaivaasumidoID { get; set; }
    public string ctaivacompraID { get; set; }
    public int ctaivaconsumoID { get; set; }
    public string ctaivadevcompraID { get; set; }
    public string ctaivadevventaID { get; set; }
    public string ctaivaventaID { get; set; }
    public string datosextra { get; set; }
    public int empresaID { get; set; }
    public bool esinc { get; set; }
    public string estado_provincia_dpto { get; set; }
    public DateTime fcreo { get; set; }
    public DateTime fupdate { get; set; }
    public int? imptoimpuestoID { get; set; }
    public int? impuestoID { get; set; }
    public string letra { get; set; }
    public string nombre { get; set; }
    /// <summary>
    /// orden and priodidad are separate ints, both zero by default; nothing here ranks records by
    /// them.
    /// </summary>
    public int orden { get; set; }
    public string paisID { get; set; }
    /// <summary>
    /// Decimal rate field; no range or scale is enforced here.
    /// </summary>
    public decimal piva { get; set; }
    public string pjlFile { get; set; }
    public int priodidad { get; set; }
    public string sku { get; set; }
    public string TargetOps { get; set; }
    public string tarivaID { get; set; }
    public decimal valorventa1 { get; set; }
    public string versionfila { get; set; }
}
