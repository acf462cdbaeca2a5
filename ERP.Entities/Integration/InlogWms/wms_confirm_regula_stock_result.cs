namespace ERP.Entities.Integration.InlogWms;

public partial class wms_confirm_regula_stock_result
{
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal cantidad { get; set; }
    public string clasedoc { get; set; }
    public string conceptoID { get; set; }
    public DateTime fecha { get; set; }
    public List<object> Group { get; set; }
    public string numfic { get; set; }
    public bool numreg { get; set; }
    public string observac { get; set; }
    public string signoa { get; set; }
}
