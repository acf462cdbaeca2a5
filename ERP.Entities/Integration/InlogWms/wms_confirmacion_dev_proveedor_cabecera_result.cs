namespace ERP.Entities.Integration.InlogWms;

public partial class wms_confirmacion_dev_proveedor_cabecera_result
{
    public List<object> detalles { get; set; }
    public DateTime fecha { get; set; }
    public int id { get; set; }
    public string numfic { get; set; }
    public string terceroID { get; set; }
}
