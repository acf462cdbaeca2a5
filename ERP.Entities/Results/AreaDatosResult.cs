namespace ERP.Entities.Results;

public partial class AreaDatosResult
{
    public bool id { get; set; }
    public int padreID { get; set; }
}
