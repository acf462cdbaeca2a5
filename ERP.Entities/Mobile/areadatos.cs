namespace ERP.Entities.Mobile;

/// <summary>
/// The data area of a document (documento.areadatos, a navigation in the table): 013 DocumentServices reads it
/// as the data area's id, which it converts to.
/// </summary>
public partial class areadatos
{
    public int id { get; set; }
    public string codigo { get; set; }
    public int empresaID { get; set; }
    public string nombre { get; set; }

    public static implicit operator int?(areadatos area) => area?.id;
}
