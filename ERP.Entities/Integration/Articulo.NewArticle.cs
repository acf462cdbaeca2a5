namespace ERP.Entities.Integration;

// The item an imported order line asks to create (ItartPedidoVenta.articulo with Crear set): 022's Pellarel
// import fills these, and MasterDataCRUDHelpers.CreateProduct copies them into the new articulo by name.
public partial class Articulo
{
    public string detalle { get; set; }
    public string tipo { get; set; }
    public string nombrepres { get; set; }
    public string tarivaID { get; set; }
    public string grupoctasID { get; set; }
}
