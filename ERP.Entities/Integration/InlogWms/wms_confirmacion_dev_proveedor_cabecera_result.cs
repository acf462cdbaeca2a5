namespace ERP.Entities.Integration.InlogWms;

public partial class wms_confirmacion_dev_proveedor_cabecera_result
{
    public string articuloID { get; set; }
    public int bodegaID { get; set; }
    public string bolsas { get; set; }
    public decimal cajaco { get; set; }
    public decimal cajare { get; set; }
    public string canast { get; set; }
    public decimal cantidad { get; set; }
    public decimal cantidadpres { get; set; }
    public decimal cantidadunds { get; set; }
    public decimal cantmalestado { get; set; }
    public string clasedoc { get; set; }
    public string codcot { get; set; }
    public string Codigo { get; set; }
    public string codigo { get; set; }
    public string codped { get; set; }
    public int conceptoID { get; set; }
    public List<object> detalles { get; set; }
    public int documentoID { get; set; }
    public bool especial { get; set; }
    public DateTime fecha { get; set; }
    public int id { get; set; }
    public List<object> itarts { get; set; }
    public List<object> itfpagos { get; set; }
    public string numext { get; set; }
    public string numfic { get; set; }
    public string observac { get; set; }
    public int orden { get; set; }
    public string pesped { get; set; }
    public string placa { get; set; }
    public string signoa { get; set; }
    public decimal tariva { get; set; }
    public string terceroID { get; set; }
}
