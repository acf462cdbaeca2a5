/*
 * Result with codigo, detalle, grupoID, lineaID and marcaID strings, plus decimal piva and
 * impoconsumo values.
 */
namespace ERP.Entities.Results.Article;

public partial class ArticuloResult
{
    public string codigo { get; set; }
    public string detalle { get; set; }
    public string grupoID { get; set; }
    public decimal impoconsumo { get; set; }
    public string lineaID { get; set; }
    public string marcaID { get; set; }
    public decimal piva { get; set; }
}
