namespace ERP.Entities.Integration;

public partial class documento
{
    public int estado { get; set; }
    public string estadodocumento { get; set; }
}
