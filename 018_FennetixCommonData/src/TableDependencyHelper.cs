/*
 * Reads the user tables and foreign keys of a SQL Server database into TableNode objects and works
 * out an order in which tables can be filled. Load lists the tables, asks for each one which
 * tables reference it, and links the results in both directions. It then runs SetMaxLevels, which
 * gives each table a level and records cycles. The connection comes from a unit of work or from a
 * connection string, and each step opens and closes it. PrintAll requires IsLoaded, which only a
 * complete Load sets.
 */
using Microsoft.Data.SqlClient;
using System.Collections.ObjectModel;
using System.Data.Common;
using Fennetix.Common.Data.Core.Repositories;
using System.Linq;

namespace Fennetix.Common.Data;

public class TableDependencyHelper
{
    private readonly string connectionString;
    private readonly IUnitOfWork uow;

    public Collection<TableNode> AllTables { get; } = new Collection<TableNode>();

    // Constructor
    public TableDependencyHelper(string connectionString)
    {
        if (string.IsNullOrEmpty(connectionString))
            throw new ArgumentNullException(nameof(connectionString));

        this.connectionString = connectionString;
    }

    // Constructor
    public TableDependencyHelper(IUnitOfWork uow)
    {
        this.uow = uow;
    }

    // Property to indicate if tables have been loaded
    public bool IsLoaded { get; private set; }

    // Method to load information about tables and their dependencies
    public void Load()
    {
        // Clearing first makes every Load build fresh nodes, so levels and loops from an earlier
        // load are not kept. If either step throws, IsLoaded stays false.
        AllTables.Clear();
        IsLoaded = false;

        try
        {
            // Load tables
            LoadTables();
        }
        catch (Exception ex)
        {
            ConsoleHelper.WriteLine($"Error loading DB tables: {ex.Message}", ConsoleColor.DarkRed);
            throw;
        }

        try
        {
            LoadDependencies();
        }
        catch (Exception ex)
        {
            ConsoleHelper.WriteLine($"Error loading DB dependencies: {ex.Message}", ConsoleColor.DarkRed);
            throw;
        }
    }

    private void LoadTables()
    {
        // With a unit of work its connection is used and then closed again in finally. Otherwise a
        // new SqlConnection is created for this step.
        DbConnection? connection = uow != null ? uow.GetDbConnection() : new SqlConnection(connectionString);

        try
        {
            connection.Open();

            // Get tables and their schemas
            string query = @"SELECT s.name AS schema_name, t.name AS table_name
FROM sys.tables t
JOIN sys.schemas s ON t.schema_id = s.schema_id
WHERE temporal_type <> 1";

            // In sys.tables, temporal_type 1 marks system-versioned history tables, so those
            // tables are left out.
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandText = query;

                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Example: table Orders in schema sales gets the DisplayName Orders
                        // (sales).
                        TableNode table = new TableNode
                        {
                            Schema = reader.GetString(0),
                            Name = reader.GetString(1),
                            DisplayName = reader.GetString(1) + " (" + reader.GetString(0) + ")"
                        };

                        AllTables.Add(table);
                    }
                }
            }
        }
        finally
        {
            connection.Close();
        }
    }

    private void LoadDependencies()
    {
        DbConnection? connection = uow != null ? uow.GetDbConnection() : new SqlConnection(connectionString);
        try
        {
            connection.Open();

            // Populate DependentTables collections for each table
            foreach (TableNode table in AllTables)
            {
                // Each row is a foreign key that points at the current table. The referencing
                // table becomes its dependent, meaning a table that must be filled after it. Two
                // foreign keys to the same table add that table twice, and a self-reference makes
                // a table its own dependent.
                string query = @"SELECT OBJECT_SCHEMA_NAME(f.parent_object_id) AS ReferencingTableSchema, OBJECT_NAME(f.parent_object_id) AS ReferencingTable
FROM sys.foreign_keys AS f
WHERE OBJECT_SCHEMA_NAME(f.referenced_object_id) = @schema and
        OBJECT_NAME(f.referenced_object_id) = @table";

                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = query;
                    command.Parameters.Add(new SqlParameter("@schema", table.Schema));
                    command.Parameters.Add(new SqlParameter("@table", table.Name));



                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // First throws InvalidOperationException when the referencing table
                            // was not loaded by LoadTables, and that ends the load.
                            TableNode dependent = AllTables.First(t => t.Schema == reader.GetString(0) && t.Name == reader.GetString(1));

                            table.DependentTables.Add(dependent);
                        }
                    }
                }
            }
        }
        finally
        {
            connection.Close();
        }


        // Populate RelatedTables collection for each table
        foreach (TableNode table in AllTables)
        {
            // RelatedTables is the reverse link: every table that lists this one as a dependent,
            // which is every table it references. It holds one entry per foreign key.
            var related = AllTables.SelectMany(t => t.DependentTables, (t, dependent) => new { t, dependent })
                .Where(e => e.dependent == table)
                .Select(e => e.t);

            table.RelatedTables.AddRange(related);
        }

        // Levels need both link directions to be complete, so they are set only after every
        // dependency has been read.
        SetMaxLevels();
        IsLoaded = true;
    }

    /// <summary>
    /// Walks depth-first from every table at level 1, so each table ends with one more than the
    /// longest chain of references leading to it. Example: if B references A and C references B,
    /// the walk from A sets A to 1, B to 2 and C to 3. The walk from B reaches C only at 2, so C
    /// keeps 3.
    /// </summary>
    public void SetMaxLevels()
    {
        Stack<TableNode> visited = new Stack<TableNode>();
        foreach (TableNode table in AllTables)
        {
            Visit(table, visited, 1);
            visited.Clear();
        }
    }

    /// <summary>
    /// The stack holds the current path. Reaching a table already on it means a cycle, which is
    /// recorded but not followed, so each walk ends. MaxLevel only grows, so calling SetMaxLevels
    /// again leaves the levels unchanged.
    /// </summary>
    private static void Visit(TableNode table, Stack<TableNode> visited, int currentLevel)
    {
        if (visited.Contains(table))
        {
            // The stack enumerates newest first, so Reverse gives the path from its start.
            // Skipping up to the repeated table and appending it again yields, for example, A
            // (dbo) -> B (dbo) -> A (dbo). The same cycle found from B is stored on B, rotated.
            IEnumerable<TableNode> loopTables = visited.Reverse().SkipWhile(t => t != table).Append(table);
            string loopDescription = string.Join(" -> ", loopTables.Select(t => t.DisplayName));

            if (!table.Loops.Contains(loopDescription))
                table.Loops.Add(loopDescription);
            return;
        }
        if (currentLevel > table.MaxLevel)
            table.MaxLevel = currentLevel;

        visited.Push(table);

        foreach (TableNode dependent in table.DependentTables)
        {
            Visit(dependent, visited, currentLevel + 1);
        }

        visited.Pop();
    }

    public IEnumerable<TableNode> GetTablesOrderedByDependency()
    {
        // Lower levels come first, so outside cycles referenced tables come before the tables that
        // reference them. Schema and then name fix the order within a level.
        return AllTables.OrderBy(t => t.MaxLevel).ThenBy(t => t.Schema).ThenBy(t => t.Name);
    }

    public IEnumerable<TableNode> GetTablesOrderedBySchema()
    {
        return AllTables
            .OrderBy(t => t.Schema)
            .ThenBy(t => t.Name);
    }

    public IEnumerable<TableNode> GetTablesOrderedByName()
    {
        return AllTables
            .OrderBy(t => t.Name)
            .ThenBy(t => t.Schema);
    }

    // Method to print information about tables and their dependencies
    public void PrintAll()
    {
        if (!IsLoaded)
            throw new InvalidOperationException("No se ha cargado la información de dependencias de tablas.");

        string tab = "    ";

        // Materialized once, so the dependency, related, level and loop sections all use the same
        // order.
        IEnumerable<TableNode> sortedTables = GetTablesOrderedByDependency().ToList();
        // Used to right-align schemas: if the longest schema has 5 characters, dbo prints as two
        // spaces followed by dbo. With no tables, Max throws InvalidOperationException.
        int maxSchemaLength = AllTables.Max(t => t.Schema.Length);

        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("TABLES BY NAME!");
        Console.ResetColor();
        Console.WriteLine("");
        foreach (TableNode table in GetTablesOrderedByName())
        {
            Console.Write(tab);
            Console.WriteLine($"{table.Schema.PadLeft(maxSchemaLength)} {table.Name}");
        }

        Console.WriteLine("");
        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("TABLES BY SCHEMA!");
        Console.ResetColor();
        Console.WriteLine("");
        foreach (TableNode table in GetTablesOrderedBySchema())
        {
            Console.Write(tab);
            Console.WriteLine($"{table.Schema.PadLeft(maxSchemaLength)} {table.Name}");
        }

        Console.WriteLine("");
        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("DEPENDENT TABLES!");
        Console.ResetColor();
        Console.WriteLine("");
        foreach (TableNode table in sortedTables)
        {
            Console.Write(tab);
            Console.ResetColor();
            Console.WriteLine($"{table.DisplayName}");


            // Dark gray stays set until ResetColor runs for the next table.
            Console.ForegroundColor = ConsoleColor.DarkGray;
            foreach (TableNode dependent in table.DependentTables)
            {
                Console.WriteLine($"{tab}{tab}{dependent.DisplayName}");
            }
        }

        Console.WriteLine("");
        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("RELATED TABLES!");
        Console.ForegroundColor = ConsoleColor.Gray;
        Console.WriteLine("");
        foreach (TableNode table in sortedTables)
        {
            Console.Write(tab);
            Console.ResetColor();
            Console.WriteLine($"{table.DisplayName}");

            Console.ForegroundColor = ConsoleColor.DarkGray;
            foreach (TableNode related in table.RelatedTables)
            {
                Console.WriteLine($"{tab}{tab}{related.DisplayName}");
            }
        }

        Console.WriteLine("");
        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("ORDER! (LEVELS)");
        Console.ForegroundColor = ConsoleColor.Gray;
        Console.WriteLine("");
        // GroupBy keeps the order in which keys first appear, so groups come out by ascending
        // level, each followed by a blank line.
        foreach (IGrouping<int, TableNode> group in sortedTables.GroupBy(t => t.MaxLevel))
        {
            foreach (TableNode table in group)
            {
                Console.WriteLine($"{tab}{table.MaxLevel.ToString()} {table.DisplayName}");
            }
            Console.WriteLine("");
        }

        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine("LOOPS!");
        Console.ForegroundColor = ConsoleColor.Gray;
        Console.WriteLine("");
        foreach (TableNode table in sortedTables)
        {
            // Only tables on which a cycle closed during SetMaxLevels are listed.
            if (table.Loops.Count > 0)
            {
                Console.Write(tab);
                Console.ResetColor();
                Console.WriteLine($"{table.DisplayName}");


                Console.ForegroundColor = ConsoleColor.DarkGray;
                foreach (string loop in table.Loops)
                {
                    Console.WriteLine($"{tab}{tab}{loop}");
                }
            }
        }
    }
}
