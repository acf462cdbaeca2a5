namespace ERP.Entities.Results;

public partial class SearchGrupoResult
{
    public string ArticuloID { get; set; }
    public string Codigo { get; set; }
    public int GrupoID { get; set; }
    public string MarcaID { get; set; }
    public string Nombre { get; set; }
    public bool Seleccionado { get; set; }
    public string VendedorID { get; set; }
    public string VendedorNombre { get; set; }
}
