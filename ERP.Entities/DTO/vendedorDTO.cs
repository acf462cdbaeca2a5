namespace ERP.Entities.DTO;

public partial class vendedorDTO
{
    public string ArticuloID { get; set; }
    public int GrupoID { get; set; }
    public int id { get; set; }
    public string MarcaID { get; set; }
    public string nombrecompleto { get; set; }
    public bool Seleccionado { get; set; }
    public string VendedorID { get; set; }
    public string VendedorNombre { get; set; }
}
