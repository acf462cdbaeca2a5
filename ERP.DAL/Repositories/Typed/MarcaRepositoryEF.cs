/*
 * Searches brands for a text found in either the code or the name, returning untracked results
 * sorted by name.
 */
using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results;

namespace ERP.DAL
{
    /// <summary>Repository of the brands.</summary>
    public partial class MarcaRepositoryEF : RepositoryEF<marca>
    {
        public MarcaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Brands whose code or name contains the text (all when empty).</summary>
        public Task<List<SearchMarcaResult>> SearchMarcaResults(string searchText)
        {
            IQueryable<marca> query = DbSet.AsNoTracking();
            // Null, empty or blank text skips the filter, so every brand is returned; otherwise a
            // brand matches when either column contains the text anywhere.
            if (!string.IsNullOrWhiteSpace(searchText))
                query = query.Where(m => m.codigo.Contains(searchText) || m.nombre.Contains(searchText));
            return query.OrderBy(m => m.nombre).ProjectByName<marca, SearchMarcaResult>().ToListAsync();
        }
    }
}
