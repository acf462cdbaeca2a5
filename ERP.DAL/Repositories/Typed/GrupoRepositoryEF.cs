using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results;

namespace ERP.DAL
{
    /// <summary>Repository of the article groups, a tree through grupo.grupopadre.</summary>
    public partial class GrupoRepositoryEF : RepositoryEF<grupo>, IGrupoRepository
    {
        public GrupoRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The group and all its ancestors, from the group up to the root.</summary>
        public List<string> GetJerarqIds(string grupoID)
        {
            var padres = DbSet.AsNoTracking().Select(g => new { g.codigo, g.grupopadre }).ToDictionary(g => g.codigo, g => g.grupopadre);
            var ids = new List<string>();
            string actual = grupoID;
            while (!string.IsNullOrEmpty(actual) && !ids.Contains(actual))
            {
                ids.Add(actual);
                padres.TryGetValue(actual, out actual);
            }
            return ids;
        }

        /// <summary>The group and all its ancestors, from the group up to the root.</summary>
        public List<string> GetJerarqIds(grupo grupo) => GetJerarqIds(grupo?.codigo);

        /// <summary>The group and all the groups below it.</summary>
        public List<string> GetHijosIds(grupo grupo) => GetHijosIds(grupo?.codigo);

        /// <summary>The group and all the groups below it.</summary>
        public List<string> GetHijosIds(string grupoID)
        {
            var hijos = DbSet.AsNoTracking().Select(g => new { g.codigo, g.grupopadre }).ToList()
                .Where(g => g.grupopadre != null).ToLookup(g => g.grupopadre, g => g.codigo);
            return HijosIds(grupoID, hijos);
        }

        /// <summary>The group and all the groups below it in the tree given as each group's children (none for no group).</summary>
        internal static List<string> HijosIds(string grupoID, ILookup<string, string> hijos)
        {
            var ids = new List<string>();
            var pendientes = new Queue<string>();
            pendientes.Enqueue(grupoID);
            while (pendientes.Count > 0)
            {
                string actual = pendientes.Dequeue();
                if (string.IsNullOrEmpty(actual) || ids.Contains(actual))
                    continue;
                ids.Add(actual);
                foreach (string hijo in hijos[actual])
                    pendientes.Enqueue(hijo);
            }
            return ids;
        }

        /// <summary>Groups whose code or name contains the text (all when empty).</summary>
        public Task<List<SearchGrupoResult>> SearchGrupoResults(string searchText)
        {
            IQueryable<grupo> query = DbSet.AsNoTracking();
            if (!string.IsNullOrWhiteSpace(searchText))
                query = query.Where(g => g.codigo.Contains(searchText) || g.nombre.Contains(searchText));
            return query.OrderBy(g => g.nombre).ProjectByName<grupo, SearchGrupoResult>().ToListAsync();
        }
    }
}
