using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL
{
    /// <summary>Repository of the enterprises; the methods give the current enterprise of the context.</summary>
    public partial class EmpresaRepositoryEF : RepositoryEF<empresa>
    {
        public EmpresaRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>The current enterprise as a query, to read some of its columns.</summary>
        public IQueryable<empresa> GetEmpresaQueryable()
        {
            int empresaID = DC.CurrentTransactionEnterpriseID;
            return DbSet.Where(e => e.id == empresaID);
        }

        /// <summary>The current enterprise.</summary>
        public empresa GetEmpresa()
        {
            return GetEmpresaQueryable().FirstOrDefault();
        }

        /// <summary>The city of the current enterprise.</summary>
        public ciudad CiudadEmpresa()
        {
            string ciudadID = GetEmpresaQueryable().Select(e => e.ciudadID).FirstOrDefault();
            return ciudadID == null ? null : DC.ciudad.FirstOrDefault(c => c.codigo == ciudadID);
        }
    }
}
