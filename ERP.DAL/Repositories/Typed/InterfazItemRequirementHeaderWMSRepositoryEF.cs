using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL.Repositories
{
    /// <summary>Repository of the WMS item-requirement interface headers (interfazitemrequirementheaderwms).</summary>
    public class InterfazItemRequirementHeaderWMSRepositoryEF : RepositoryEF<interfazitemrequirementheaderwms>
    {
        public InterfazItemRequirementHeaderWMSRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Marks the header as changed in the context (attaching it when it is not tracked); the change is
        /// written by the unit of work's next save (CollectAsync).
        /// </summary>
        public Task UpdateAsync(interfazitemrequirementheaderwms item)
        {
            Update(item);
            return Task.CompletedTask;
        }
    }
}
