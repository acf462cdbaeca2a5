namespace ERP.Entities.Results;

public partial class BloquearExistencias_Result
{
    public string articulo { get; set; }
    public bool articuloID { get; set; }
    public int bodegaID { get; set; }
    public decimal? cantidad { get; set; }
    public int documentID { get; set; }
    public int id { get; set; }
    public int ordenpadre { get; set; }
    public int? productoID { get; set; }
    public decimal vrcosto { get; set; }
    public decimal vrcostototal { get; set; }
    public decimal vrcostototalrecalc { get; set; }
}
