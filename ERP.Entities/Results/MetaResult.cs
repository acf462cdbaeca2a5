/*
 * Row with Id, Nombre, NombreClaseMeta and an int DimensionMeta.
 */
namespace ERP.Entities.Results;

public partial class MetaResult
{
    public int DimensionMeta { get; set; }
    public int Id { get; set; }
    public string Nombre { get; set; }
    public string NombreClaseMeta { get; set; }
}
