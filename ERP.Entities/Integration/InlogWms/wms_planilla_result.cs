namespace ERP.Entities.Integration.InlogWms;

public partial class wms_planilla_result
{
    public string codcot { get; set; }
    public string matcot { get; set; }
    public bool volume { get; set; }
    public List<object> wmsplanilladetalles { get; set; }
}
