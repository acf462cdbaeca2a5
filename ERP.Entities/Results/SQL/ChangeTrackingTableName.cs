namespace ERP.Entities.Results.SQL;

public partial class ChangeTrackingTableName
{
    public bool tablename { get; set; }
}
