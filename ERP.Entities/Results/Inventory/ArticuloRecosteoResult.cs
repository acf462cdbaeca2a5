/*
 * Row for an article with a FechaDesdeRecosteo to FechaHastaRecosteo range, a RecosteoCompletado
 * flag and a Seleccionado flag. It holds both ArticuloID and codigo.
 */
namespace ERP.Entities.Results.Inventory;

public partial class ArticuloRecosteoResult
{
    public string ArticuloID { get; set; }
    public string codigo { get; set; }
    public string detalle { get; set; }
    public int EmpresaID { get; set; }
    public DateTime FechaDesdeRecosteo { get; set; }
    public DateTime FechaHastaRecosteo { get; set; }
    public string NomArticulo { get; set; }
    public bool RecosteoCompletado { get; set; }
    public bool Seleccionado { get; set; }
}
