namespace ERP.Entities.Results;

public partial class AreaDatosResult
{
    public string a { get; set; }
    public int areadatos { get; set; }
    public int areadatosID { get; set; }
    public bool auto { get; set; }
    public string fpago { get; set; }
    public int id { get; set; }
    public List<object> itcontabs { get; set; }
    public string num { get; set; }
    public int padreID { get; set; }
    public decimal valor { get; set; }
}
