namespace ERP.Entities.Results.SQL;

public partial class ChangeTrackingTableName
{
    public DateTime fechahora { get; set; }
    public string tabla { get; set; }
    public string tablename { get; set; }
}
