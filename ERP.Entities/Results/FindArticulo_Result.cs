namespace ERP.Entities.Results;

public partial class FindArticulo_Result
{
    public string ArticuloID { get; set; }
    public string codigo { get; set; }
    public string detalle { get; set; }
    public int GrupoID { get; set; }
    public string MarcaID { get; set; }
    public bool Seleccionado { get; set; }
    public string VendedorID { get; set; }
    public string VendedorNombre { get; set; }
}
