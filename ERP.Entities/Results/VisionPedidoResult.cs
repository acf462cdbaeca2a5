namespace ERP.Entities.Results;

public partial class VisionPedidoResult
{
    public int articuloID { get; set; }
    public int bodegaID { get; set; }
    public decimal cantidadpres { get; set; }
    public int clienteID { get; set; }
    public string codbar { get; set; }
    public string codigo { get; set; }
    public string detalle { get; set; }
    public DateTime fecha { get; set; }
    public int listprecioID { get; set; }
    public string nombrepres { get; set; }
    public string numero { get; set; }
    public decimal piva { get; set; }
    public int tarivaID { get; set; }
    public string tipo { get; set; }
    public int vendedorID { get; set; }
    public decimal vriva { get; set; }
    public decimal vrtotal { get; set; }
    public decimal vrunit { get; set; }
}
