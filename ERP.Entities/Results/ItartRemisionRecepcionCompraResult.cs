namespace ERP.Entities.Results;

public partial class ItartRemisionRecepcionCompraResult
{
    public int areadatos { get; set; }
    public string articulo { get; set; }
    public string bodega { get; set; }
    public decimal cantidadpres { get; set; }
    public string documento { get; set; }
    public int documentoID { get; set; }
    public bool estado { get; set; }
    public int id { get; set; }
    public int orden { get; set; }
    public int proveedorID { get; set; }
    public bool seleccion { get; set; }
}
