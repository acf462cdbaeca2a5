using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>
    /// Repository of the links between a sales order line and the lines of the documents that
    /// fulfil it in the distribution centre (dispatch, purchase, returns).
    /// </summary>
    public partial class ItPedRelaDocCediRepositoryEF : RepositoryEF<itpedreladoccedi>
    {
        public ItPedRelaDocCediRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The link of the sales order line, or null.</summary>
        public itpedreladoccedi GetItPedRelaDocCedi(int itpedID)
        {
            return DbSet.FirstOrDefault(r => r.itpedID == itpedID);
        }

        public Task<itpedreladoccedi> GetItPedRelaDocCediAsync(int itpedID)
        {
            return DbSet.FirstOrDefaultAsync(r => r.itpedID == itpedID);
        }

        /// <summary>The link of the sales order line; a new one is added to the context when there is none.</summary>
        public async Task<itpedreladoccedi> GetOrCreateItPedRelaDocCediAsync(int itpedID)
        {
            var rela = DbSet.Local.FirstOrDefault(r => r.itpedID == itpedID) ?? await GetItPedRelaDocCediAsync(itpedID);
            if (rela == null)
            {
                rela = new itpedreladoccedi { itpedID = itpedID };
                DbSet.Add(rela);
            }
            return rela;
        }
    }
}
