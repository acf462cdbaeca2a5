using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results.Article;

namespace ERP.DAL
{
    /// <summary>Repository of the price lists.</summary>
    public partial class ListPrecioRepositoryEF : RepositoryEF<listprecio>
    {
        public ListPrecioRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Inserts the lists straight into the database (see BatchDirectInsert).</summary>
        public Task<int> BatchInsertAsync(IEnumerable<listprecio> listas)
        {
            return BatchDirectInsert(listas);
        }

        /// <summary>The price lists, only the active ones when soloVendibles.</summary>
        public List<ListprecioResult> GetListPreciosResults(bool soloVendibles = true)
        {
            IQueryable<listprecio> query = DbSet.AsNoTracking();
            if (soloVendibles)
                query = query.Where(l => !l.inactivo);
            return query.ProjectByName<listprecio, ListprecioResult>().ToList();
        }
    }
}
