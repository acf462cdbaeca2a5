using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results;

namespace ERP.DAL
{
    public partial class MetaRepositoryEF : QueryRepositoryEF
    {
        public MetaRepositoryEF(ERPContext context)
            : base(context)
        {
        }

        /// <summary>The sales goals (one, or all) in force at the date (procedure GetMetaResults).</summary>
        public Task<List<MetaResult>> GetMetaResults(int? metaID, DateTime? fecha)
        {
            return DC.ExecuteProcedureAsync<MetaResult>("GetMetaResults", ("metaID", metaID), ("fecha", fecha));
        }
    }
}
