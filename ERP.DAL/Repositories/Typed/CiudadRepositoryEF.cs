using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class CiudadRepositoryEF : RepositoryEF<ciudad>
    {
        public CiudadRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The city of the given code (the key callers and tercero.ciudadID name), or null.</summary>
        public ciudad GetById(string codigo)
        {
            return DbSet.FirstOrDefault(c => c.codigo == codigo);
        }

        /// <summary>All the cities, read without tracking.</summary>
        public List<ciudad> GetCiudadResults()
        {
            return DbSet.AsNoTracking().OrderBy(c => c.nombre).ToList();
        }
    }
}
