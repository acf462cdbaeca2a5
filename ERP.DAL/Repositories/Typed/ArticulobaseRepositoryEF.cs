using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;

namespace ERP.DAL
{
    /// <summary>Repository of the base articles (a master article and its variants).</summary>
    public partial class ArticulobaseRepositoryEF : RepositoryEF<articulobase>, IArticulobaseRepository
    {
        public ArticulobaseRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }
    }
}
