/*
 * Creates and upgrades a database by running SQL scripts stored as embedded resources, using the
 * context's migration lists only to decide what to run. Create loads the main script, and Update
 * loads one script per pending migration. Both pass the script text to ExecuteScript, which sends
 * it to the database as raw SQL. CreateMobileDB ties these together: an optional delete, a create
 * when IsCreated is false, then an optional update.
 */
using Fennetix.Common.Core;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fennetix.Common.Data.EntityFramework
{
    public class DbCreatorUsingScripts
    {

        private readonly DbContext _Context;
        private readonly string _ScriptsPath;
        private readonly string _MainScriptName;
        private readonly Type _ResourceLocationType;

        public DbCreatorUsingScripts(string scriptsPath, string mainScriptName, DbContext context, Type resourceLocationType)
        {
            _ScriptsPath = scriptsPath;
            _Context = context;
            _ResourceLocationType = resourceLocationType;
            _MainScriptName = mainScriptName;
        }

        public DbContext Context => _Context;
        public virtual string ScriptsPath => _ScriptsPath;
        public virtual string MainScriptName => _MainScriptName;
        public virtual Type ResourceLocationType => _ResourceLocationType;

        public virtual bool DeleteDatabase()
        {
            return Context.Database.EnsureDeleted();
        }

        public virtual string GetFirstMigration()
        {
            // Migration IDs are sorted as strings, so the order follows their leading prefix.
            // First throws on an empty list, so a context with no migrations makes this fail.
            return Context.Database.GetMigrations().OrderBy(m => m).First();
        }

        public virtual string GetCurrentMigration()
        {
            return Context.Database.GetMigrations().OrderByDescending(m => m).First();
        }

        public virtual string GetLastAppliedMigration()
        {
            // Throws when no migration has been applied yet, because First has nothing to return.
            return Context.Database.GetAppliedMigrations().OrderByDescending(m => m).First();
        }

        public virtual List<string> GetPendingMigrations()
        {
            return Context.Database.GetPendingMigrations().OrderByDescending(m => m).ToList();
        }

        public bool IsCreated()
        {
            // The database counts as created only when an applied migration ID ends with
            // _InitialCreate; any other history leaves this false.
            return Context.Database.GetAppliedMigrations().Any(m => m.EndsWith("_InitialCreate"));
        }

        public virtual void Create()
        {
            // The resource name joins the path, the script name and .sql with dots; for example,
            // ScriptsPath Db.Scripts and MainScriptName Main give Db.Scripts.Main.sql.
            string script = ResourceHelper.GetTextDocument($"{ScriptsPath}.{MainScriptName}.sql", this.ResourceLocationType);
            this.ExecuteScript(script);
        }

        protected void ExecuteScript(string creationScript)
        {
            try
            {
                Context.Database.ExecuteSqlRaw(creationScript);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public virtual void Update()
        {
            // GetPendingMigrations returns the newest first, so the list is sorted ascending again
            // and scripts run oldest first, for example 0001_A before 0002_B. Each migration ID is
            // also the name of its script.
            foreach(string migration in this.GetPendingMigrations().OrderBy(m => m))
            {
                string script = ResourceHelper.GetTextDocument($"{ScriptsPath}.{migration}.sql", Context.GetType());
                this.ExecuteScript(script);
            }
        }

        public void CreateMobileDB(bool updateSchemaIfNeeded = true, bool deleteIfExists = false)
        {
            if(deleteIfExists && IsCreated())
            {
                Context.Database.EnsureDeleted();
            }

            // Checked again after the delete so that a dropped database is rebuilt by Create.
            if(!IsCreated())
            {
                Create();
            }            

            if (updateSchemaIfNeeded)
            {
                Update();
            }
        }
        
    }
}
