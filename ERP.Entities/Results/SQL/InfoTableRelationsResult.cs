/*
 * Describes one foreign key: its name, table owner, table and column, all as strings.
 */
namespace ERP.Entities.Results.SQL;

public partial class InfoTableRelationsResult
{
    public string FK_NAME { get; set; }
    public string FKCOLUMN_NAME { get; set; }
    public string FKTABLE_NAME { get; set; }
    public string FKTABLE_OWNER { get; set; }
}
