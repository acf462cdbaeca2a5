/*
 * Holds one table name as a string, in tablename.
 */
namespace ERP.Entities.Results.SQL;

public partial class ChangeTrackingTableName
{
    public string tablename { get; set; }
}
