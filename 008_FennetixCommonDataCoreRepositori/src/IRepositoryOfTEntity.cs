namespace Fennetix.Common.Data.Core.Repositories
{
    /// <summary>
    /// Repository of one entity type, as IUnitOfWork hands it out (GetRepository, GetRepositoryAs)
    /// and as the EF repositories of 018 and 019 implement it; all its members come from
    /// IRepositoryBase&lt;TEntity&gt;.
    /// </summary>
    public interface IRepository<TEntity> : IRepositoryBase<TEntity>
    {
    }
}
