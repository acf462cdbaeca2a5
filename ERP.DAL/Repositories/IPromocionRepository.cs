using ERP.Entities;
using ERP.Entities.Results.Sales.Promotions;
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.DAL
{
    /// <summary>Repository of promotions: the ones in force at a date and hour.</summary>
    public interface IPromocionRepository : IRepository<promocion>
    {
        List<PromocionResult> GetPromocionesVigentes(DateTime fecha, TimeSpan hora);

        Task<List<PromocionResult>> GetPromocionesVigentesAsync(DateTime fecha, TimeSpan hora);
    }
}
