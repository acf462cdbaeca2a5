namespace ERP.Entities.Integration.InlogWms;

public partial class wms_orden_cabecera_result
{
    public string bolsas { get; set; }
    public decimal cajaco { get; set; }
    public decimal cajare { get; set; }
    public string canast { get; set; }
    public string codcot { get; set; }
    public string detalles { get; set; }
    public string estado { get; set; }
    public int id { get; set; }
    public string numext { get; set; }
    public string numfic { get; set; }
    public string pesped { get; set; }
}
