/*
 * Returns every VAT rate row as untracked entities, so changes to them are not saved.
 */
using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    public partial class TarIvaRepositoryEF : RepositoryEF<tariva>
    {
        public TarIvaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>All the VAT rates, read without tracking.</summary>
        public List<tariva> GetTarIvaResults()
        {
            // No filter or order is applied, so the database decides the row order.
            return DbSet.AsNoTracking().ToList();
        }
    }
}
