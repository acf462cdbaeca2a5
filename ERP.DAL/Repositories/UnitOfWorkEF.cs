using ERP.DAL.Core;
using Fennetix.Common.Data.Core.Repositories;
using Fennetix.Common.Data.Repositories;
using Microsoft.EntityFrameworkCore;

namespace ERP.DAL.Repositories
{
    /// <summary>
    /// Unit of work of the ERP over one ERPContext (DC): the named repositories, the generic
    /// repository of any entity, and saving. Built on 018's UnitOfWork, which creates the
    /// repository properties; it is the IUnitOfWork (008) the parts pass around.
    /// </summary>
    public partial class UnitOfWorkEF : UnitOfWork, IUnitOfWork
    {
        private readonly Dictionary<Type, object> _extraRepositories = new();

        public UnitOfWorkEF(ERPContext context)
            : base(new ERPCommonDbContext(context))
        {
            DC = context;
            SetRepositoryAliases();
            CreateQueryRepositories();
        }

        /// <summary>
        /// Unit of work that can also create further, independent units of work on new contexts
        /// (for work that must commit apart from this one).
        /// </summary>
        public UnitOfWorkEF(ERPContext context, Func<UnitOfWorkEF> unitOfWorkCreator)
            : this(context)
        {
            UnitOfWorkCreator = unitOfWorkCreator;
        }

        /// <summary>The ERP context of this unit of work.</summary>
        public ERPContext DC { get; }

        /// <summary>The same context as DC.</summary>
        public ERPContext DbContext => DC;

        public ERPContext GetDbContext() => DC;

        /// <summary>Creates another unit of work on a new context, when one was given.</summary>
        public Func<UnitOfWorkEF> UnitOfWorkCreator { get; }

        /// <summary>Login of the user working through the context.</summary>
        public string CurrentUser => DC.CurrentUser;

        /// <summary>Date and time of the database server.</summary>
        public DateTime GetDateTime() => DC.GetDateTime();

        /// <summary>
        /// The repository of an entity: the named one when the unit of work has it (so a typed
        /// repository such as DocumentRepositoryEF comes back for documento), otherwise a generic
        /// RepositoryEF made once per unit of work.
        /// </summary>
        public new RepositoryEF<TEntity> GetRepository<TEntity>()
            where TEntity : class, new()
        {
            try
            {
                return (RepositoryEF<TEntity>)base.GetRepository<TEntity>();
            }
            catch (KeyNotFoundException)
            {
                if (!_extraRepositories.TryGetValue(typeof(TEntity), out object repo))
                {
                    repo = new RepositoryEF<TEntity>(Context);
                    _extraRepositories.Add(typeof(TEntity), repo);
                }
                return (RepositoryEF<TEntity>)repo;
            }
        }

        // Callers that hold the unit of work as IUnitOfWork get the same repositories, the generic
        // one included for an entity without a named repository.
        IRepository<TEntity> IUnitOfWork.GetRepository<TEntity>() => GetRepository<TEntity>();

        /// <summary>Saves the pending changes of the context.</summary>
        public int SaveChanges() => DC.SaveChanges();

        /// <summary>Saves the pending changes of the context, one call per unit of work step.</summary>
        public Task<int> CollectAsync() => DC.SaveChangesAsync();

        /// <summary>Reads the entity again from the database, dropping its unsaved changes.</summary>
        public Task ReloadEntity(object entity) => DC.Entry(entity).ReloadAsync();

        /// <summary>
        /// Saves every pending change in one go. The tracked entities are scanned for changes once;
        /// with disableChangeDetection the save itself does not scan them a second time.
        /// </summary>
        public int BulkSaveChanges(bool disableChangeDetection = true) => BulkSaveChanges(DC, disableChangeDetection);

        public Task<int> BulkSaveChangesAsync(bool disableChangeDetection = true) => BulkSaveChangesAsync(DC, disableChangeDetection);

        internal static int BulkSaveChanges(ERPContext dc, bool disableChangeDetection)
        {
            dc.ChangeTracker.DetectChanges();
            bool auto = dc.ChangeTracker.AutoDetectChangesEnabled;
            try
            {
                dc.ChangeTracker.AutoDetectChangesEnabled = !disableChangeDetection && auto;
                return dc.SaveChanges();
            }
            finally
            {
                dc.ChangeTracker.AutoDetectChangesEnabled = auto;
            }
        }

        internal static async Task<int> BulkSaveChangesAsync(ERPContext dc, bool disableChangeDetection)
        {
            dc.ChangeTracker.DetectChanges();
            bool auto = dc.ChangeTracker.AutoDetectChangesEnabled;
            try
            {
                dc.ChangeTracker.AutoDetectChangesEnabled = !disableChangeDetection && auto;
                return await dc.SaveChangesAsync();
            }
            finally
            {
                dc.ChangeTracker.AutoDetectChangesEnabled = auto;
            }
        }
    }
}
