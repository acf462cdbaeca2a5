namespace ERP.Entities.Integration.InlogWms;

public partial class wms_confirmacion_dev_cliente_cabecera_result
{
    public string codigo { get; set; }
    public string detalles { get; set; }
    public int id { get; set; }
}
