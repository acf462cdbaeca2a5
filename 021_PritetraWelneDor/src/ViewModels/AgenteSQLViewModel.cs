/*
 * Stores the unit of work given to its constructor in a private property and declares nothing
 * else.
 */
using Fennetix.Common.Core;
using ERP.DAL.Repositories;

namespace Pritetra.WelneDor.ViewModels
{
    public class AgenteSQLViewModel : BindableUI
    {

        UnitOfWorkEF UoW { get; set; }
        public AgenteSQLViewModel(UnitOfWorkEF UoW)
        {
            this.UoW = UoW;
        }

    }
}
