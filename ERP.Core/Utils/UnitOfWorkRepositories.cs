using ERP.DAL.Repositories;
using Fennetix.Common.Data.Core.Repositories;

namespace ERP.Core
{
    /// <summary>
    /// Repository of an entity from a unit of work. The ERP unit of work (UnitOfWorkEF) also gives
    /// repositories of entities it has no named repository for; asked through IUnitOfWork it would
    /// only give the named ones, so it is asked directly.
    /// </summary>
    internal static class UnitOfWorkRepositories
    {
        public static IRepository<T> Repo<T>(this IUnitOfWork uow) where T : class, new()
        {
            if (uow is UnitOfWorkEF ef) return ef.GetRepository<T>();
            return uow.GetRepository<T>();
        }
    }
}
