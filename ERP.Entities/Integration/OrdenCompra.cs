namespace ERP.Entities.Integration;

/// <summary>A purchase order received through the integration API.</summary>
public class OrdenCompra : DocumentoBase
{
    public List<ItartOrdenCompra> DetallesOrden { get; set; } = new List<ItartOrdenCompra>();
}

/// <summary>A line of a purchase order received through the integration API.</summary>
public class ItartOrdenCompra
{
    public string articuloID { get; set; }
    public string bodegaID { get; set; }
}
