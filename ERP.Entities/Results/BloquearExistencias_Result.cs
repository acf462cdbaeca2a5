/*
 * Row of articuloID, bodegaID and areadatosID strings with a nullable decimal cantidad.
 */
namespace ERP.Entities.Results;

public partial class BloquearExistencias_Result
{
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal? cantidad { get; set; }
    public string areadatosID { get; set; }
}
