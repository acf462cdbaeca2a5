/*
 * Builds a cafe integration model from a unit of work, a factory for new units of work and a file
 * path.
 */
using ERP.DAL.Repositories;
using Microsoft.EntityFrameworkCore;
using System;

namespace ERP.Integration.Factory
{
    public class CafeIntegrationModelFactory
    {
        public static Cafe.CafeIntegrationModel GetCafeIntegrationModel(UnitOfWorkEF UoW, Func<UnitOfWorkEF> createUoW, string pathFile)
        {
            // The database name comes from the unit of work's EF Core connection rather than from
            // a separate setting.
            string database = UoW.DC.Database.GetDbConnection().Database;
            return new Cafe.CafeIntegrationModel(UoW, createUoW, database, pathFile);
        }
    }
}
