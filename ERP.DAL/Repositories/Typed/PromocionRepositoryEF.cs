using ERP.DAL.Core;
using ERP.DAL.Core.Extensions;
using ERP.DAL.Repositories;
using ERP.Entities;
using Fennetix.Common.Data.Core.Context;
using Microsoft.EntityFrameworkCore;

using ERP.Entities.Results.Sales.Promotions;

namespace ERP.DAL
{
    /// <summary>Repository of the promotions; the ones in force come from the procedure GetPromocionesVigentes.</summary>
    public partial class PromocionRepositoryEF : RepositoryEF<promocion>, IPromocionRepository
    {
        public PromocionRepositoryEF(ICommonDbContext context)
            : base(context)
        {
        }

        /// <summary>Active promotions whose dates, week day and hours include the date and hour.</summary>
        public List<PromocionResult> GetPromocionesVigentes(DateTime fecha, TimeSpan hora)
        {
            return DC.ExecuteProcedure<PromocionResult>("GetPromocionesVigentes", ("fecha", fecha), ("hora", hora), ("empresaID", DC.CurrentTransactionEnterpriseID));
        }

        public Task<List<PromocionResult>> GetPromocionesVigentesAsync(DateTime fecha, TimeSpan hora)
        {
            return DC.ExecuteProcedureAsync<PromocionResult>("GetPromocionesVigentes", ("fecha", fecha), ("hora", hora), ("empresaID", DC.CurrentTransactionEnterpriseID));
        }
    }
}
