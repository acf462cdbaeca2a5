/*
 * Row of articuloID and bodegaID with a nullable saldocantidad.
 */
namespace ERP.Entities.Results;

public partial class InventSaldosInventario_Result
{
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
    public decimal? saldocantidad { get; set; }
}
