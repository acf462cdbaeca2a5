namespace ERP.Entities.Integration.InlogWms;

public partial class wms_confirmacion_dev_cliente_detalle_result
{
    public decimal cantidadunds { get; set; }
    public string codcot { get; set; }
    public string codigo { get; set; }
    public int documentoID { get; set; }
    public string numfic { get; set; }
}
