using ERP.DAL.Repositories;
using ERP.DAL.Core;
using ERP.Entities;

namespace ERP.DAL
{
    public partial class ModeloPrecioRepositoryEF : QueryRepositoryEF
    {
        public ModeloPrecioRepositoryEF(ERPContext context)
            : base(context)
        {
        }
    }
}
