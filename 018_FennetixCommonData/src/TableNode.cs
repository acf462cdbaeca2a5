/*
 * Holds one table, with links to the tables that reference it and the tables it references, its
 * dependency level starting at 1, and any reference cycles that close on it.
 */
using System.Collections.Generic;

namespace Fennetix.Common.Data;

public class TableNode
{
    public string Schema { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public List<TableNode> DependentTables { get; } = new List<TableNode>();
    public List<TableNode> RelatedTables { get; } = new List<TableNode>();
    public List<string> Loops { get; } = new List<string>();
    public int MaxLevel { get; set; } = 1;
}
