/*
 * Creates and upgrades a database by running SQL scripts embedded as resources. EF Core's
 * migration lists decide only which scripts run. Create runs the main script, and Update runs one
 * script for each pending migration. CreateMobileDB combines the two, with an optional delete
 * first. Each resource is named from ScriptsPath, the script or migration name and ".sql", and is
 * looked up through ResourceLocationType.
 */
using Fennetix.Common.Core;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fennetix.Common.Data;

public class DbManagerUsingScripts
{
    public DbManagerUsingScripts(string scriptsPath, string mainScriptName, DbContext context, Type resourceLocationType)
    {
        ScriptsPath = scriptsPath;
        this.Context = context;
        ResourceLocationType = resourceLocationType;
        MainScriptName = mainScriptName;
    }

    public DbContext Context { get; }
    public string ScriptsPath { get; }
    public string MainScriptName { get; }
    public Type ResourceLocationType { get; }

    public virtual bool DeleteDatabase()
    {
        return Context.Database.EnsureDeleted();
    }

    /// <summary>
    /// Migration ids begin with a timestamp, so ordinal order is chronological. First throws when
    /// the list is empty, and in GetLastAppliedMigration that means no migration has been applied.
    /// </summary>
    public virtual string GetFirstMigration()
    {
        return Context.Database.GetMigrations().OrderBy(m => m).First();
    }
    public virtual string GetCurrentMigration()
    {
        return Context.Database.GetMigrations().OrderByDescending(m => m).First();
    }
    public virtual string GetLastAppliedMigration()
    {
        return Context.Database.GetAppliedMigrations().OrderByDescending(m => m).First();
    }
    public virtual List<string> GetPendingMigrations()
    {
        // Oldest first. Update runs them in this order, so with more than one pending migration
        // the older script runs before the newer one.
        return Context.Database.GetPendingMigrations().OrderBy(m => m).ToList();
    }
    /// <summary>
    /// True only when the history table holds an applied migration whose id ends in _InitialCreate.
    /// A database built any other way counts as not created.
    /// </summary>
    public bool IsCreated()
    {
        return Context.Database.GetAppliedMigrations().Any(m => m.EndsWith("_InitialCreate"));
    }

    public virtual void Create()
    {
        // Example: with ScriptsPath Scripts and MainScriptName Create, the resource read is
        // Scripts.Create.sql.
        string script = ResourceHelper.GetDocumentAsString($"{this.ScriptsPath}.{MainScriptName}.sql", this.ResourceLocationType);
        ExecuteScript(script);
    }

    protected void ExecuteScript(string creationScript)
    {
        try
        {
            // The whole script is sent to the server as a single raw command.
            Context.Database.ExecuteSqlRaw(creationScript);
        }
        catch (Exception)
        {
            throw;
        }
    }

    public virtual void Update()
    {
        var pendingMigrations = GetPendingMigrations();
        foreach (var pendingMigration in pendingMigrations)
        {
            // Migration scripts are looked up in ResourceLocationType's assembly, like
            // Create.
            string script = ResourceHelper.GetDocumentAsString($"{ScriptsPath}.{pendingMigration}.sql", ResourceLocationType);
            ExecuteScript(script);
        }
    }

    /// <summary>
    /// After Create, Update runs every migration that the history table still lists as pending,
    /// including any the main script did not record.
    /// </summary>
    public void CreateMobileDB(bool updateSchemaIfNeeded = true, bool deleteIfExists = false)
    {
        if (deleteIfExists && IsCreated())
            this.Context.Database.EnsureDeleted();
        if (!IsCreated())
            Create();
        if (updateSchemaIfNeeded)
            Update();
    }
}
