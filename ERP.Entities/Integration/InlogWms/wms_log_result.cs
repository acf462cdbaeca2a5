namespace ERP.Entities.Integration.InlogWms;

public partial class wms_log_result
{
    public DateTime fecha { get; set; }
    public string mensaje { get; set; }
    public string tipomensaje { get; set; }
}
