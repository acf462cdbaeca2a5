namespace ERP.Entities.DTO.Document;

public partial class DocumentoDTO
{
    public string clasedoc { get; set; }
    public bool documento { get; set; }
    public List<object> itcontabsauto { get; set; } = new List<object>();
}
