namespace ERP.Entities.Integration;

public partial class tariva
{
    public bool aplica_envio { get; set; }
    public decimal baseminima { get; set; }
    public string clase { get; set; }
    public decimal CloneTo { get; set; }
    public string codigo { get; set; }
    public string codigo_externo { get; set; }
    public bool compuesto { get; set; }
    public int ctaivaasumidoID { get; set; }
    public string ctaivacompraID { get; set; }
    public int ctaivaconsumoID { get; set; }
    public string ctaivadevcompraID { get; set; }
    public string ctaivadevventaID { get; set; }
    public string ctaivaventaID { get; set; }
    public int empresaID { get; set; }
    public bool esinc { get; set; }
    public string estado_provincia_dpto { get; set; }
    public string nombre { get; set; }
    public int orden { get; set; }
    public string paisID { get; set; }
    public decimal piva { get; set; }
}
