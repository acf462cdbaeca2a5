using System.Linq.Expressions;
using ERP.DAL.Core;
using ERP.Entities;
using Microsoft.EntityFrameworkCore;

namespace ERP.Core
{
    /// <summary>
    /// Create, read, update and delete of one master table on an ERP context, keyed by one column
    /// (codigo unless told). Changes are staged in the context; with <see cref="BatchMode"/> off the
    /// helper saves after each operation, in batch mode the caller saves (or calls
    /// <see cref="ConfirmBatchOperation"/>).
    /// </summary>
    public abstract class CRUDHelperBase<TEntity> : IDisposable where TEntity : class, new()
    {
        protected CRUDHelperBase(ERPContext dc, string keyProperty = "codigo")
        {
            DC = dc ?? throw new ArgumentNullException(nameof(dc));
            KeyProperty = keyProperty;
        }

        public ERPContext DC { get; }

        protected string KeyProperty { get; }

        /// <summary>True: operations only stage changes; false: each Create/Update/Delete that says so saves at once.</summary>
        public bool BatchMode { get; set; } = true;

        protected DbSet<TEntity> Set => DC.Set<TEntity>();

        protected Expression<Func<TEntity, bool>> KeyEquals(object key)
        {
            var p = Expression.Parameter(typeof(TEntity), "t");
            var prop = Expression.Property(p, KeyProperty);
            EntityMapper.TryConvert(key, prop.Type, out var typed);
            return Expression.Lambda<Func<TEntity, bool>>(Expression.Equal(prop, Expression.Constant(typed, prop.Type)), p);
        }

        public virtual async Task<List<TEntity>> Get() => await Set.AsNoTracking().ToListAsync();

        public virtual async Task<TEntity> Get(object key)
        {
            var local = Set.Local.AsQueryable().FirstOrDefault(KeyEquals(key));
            return local ?? await Set.FirstOrDefaultAsync(KeyEquals(key));
        }

        /// <summary>New entity from a DTO (or entity) with the same property names; staged as added.</summary>
        public virtual async Task<TEntity> Create(object dto)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));
            var key = EntityMapper.Get(dto, KeyProperty);
            if (key == null || (key is string s && string.IsNullOrWhiteSpace(s)))
            {
                if (KeyProperty == "codigo") throw new Exceptions.ValidationException($"Falta el código ({typeof(TEntity).Name}).");
            }
            else if (await Get(key) != null)
            {
                throw new Exceptions.ValidationException($"Ya existe {typeof(TEntity).Name} con {KeyProperty} '{key}'.");
            }
            var entity = dto as TEntity ?? EntityMapper.Map<TEntity>(dto);
            Stamp(entity, true);
            Set.Add(entity);
            await SaveIfNotBatch();
            return entity;
        }

        /// <summary>Copies the values of the given entity onto the stored one with the same key.</summary>
        public virtual async Task<TEntity> Update(TEntity entity)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            var key = EntityMapper.Get(entity, KeyProperty);
            var stored = await Get(key) ?? throw new Exceptions.ValidationException($"No existe {typeof(TEntity).Name} con {KeyProperty} '{key}'.");
            if (!ReferenceEquals(stored, entity))
                EntityMapper.CopyTo(entity, stored, false, "fcreo");
            Stamp(stored, false);
            await SaveIfNotBatch();
            return stored;
        }

        public virtual async Task Delete(object key)
        {
            var stored = await Get(key) ?? throw new Exceptions.ValidationException($"No existe {typeof(TEntity).Name} con {KeyProperty} '{key}'.");
            Set.Remove(stored);
            await SaveIfNotBatch();
        }

        /// <summary>Saves what the batch staged.</summary>
        public virtual void ConfirmBatchOperation() => DC.SaveChanges();

        protected async Task SaveIfNotBatch()
        {
            if (!BatchMode) await DC.SaveChangesAsync();
        }

        protected static void Stamp(object entity, bool isNew)
        {
            var now = DateTime.Now;
            if (isNew && EntityMapper.Get(entity, "fcreo") is DateTime created && created == default) EntityMapper.Set(entity, "fcreo", now);
            EntityMapper.Set(entity, "fupdate", now);
        }

        public void Dispose()
        {
            // The context belongs to the caller.
        }
    }

    /// <summary>Brands (marca).</summary>
    public class BrandCRUDHelper : CRUDHelperBase<marca>
    {
        public BrandCRUDHelper(ERPContext dc) : base(dc) { }
        public Task<marca> Get(string codigo) => base.Get(codigo);
        public Task Delete(string codigo) => base.Delete(codigo);
    }

    /// <summary>Product groups (grupo).</summary>
    public class GroupCRUDHelper : CRUDHelperBase<grupo>
    {
        public GroupCRUDHelper(ERPContext dc) : base(dc) { }
        public Task<grupo> Get(string codigo) => base.Get(codigo);
        public Task<grupo> CreateGroup(object dto) => Create(dto);
        public Task<grupo> UpdateGrupo(grupo entity) => Update(entity);
        public Task DeleteGroup(string codigo) => Delete(codigo);
    }

    /// <summary>Product lines (linea).</summary>
    public class LineCRUDHelper : CRUDHelperBase<linea>
    {
        public LineCRUDHelper(ERPContext dc) : base(dc) { }
        public Task<linea> Get(string codigo) => base.Get(codigo);
        public Task DeleteLine(string codigo) => Delete(codigo);
    }

    /// <summary>Price lists (listprecio).</summary>
    public class ListPriceCRUDHelper : CRUDHelperBase<listprecio>
    {
        public ListPriceCRUDHelper(ERPContext dc) : base(dc) { }
        public Task<listprecio> Get(string codigo) => base.Get(codigo);
        public Task Delete(string codigo) => base.Delete(codigo);
    }

    /// <summary>Warehouses (bodega).</summary>
    public class WarehouseCRUDHelper : CRUDHelperBase<bodega>
    {
        public WarehouseCRUDHelper(ERPContext dc) : base(dc) { }
        public Task<bodega> Get(string codigo) => base.Get(codigo);
        public Task DeleteWarehouse(string codigo) => Delete(codigo);
    }

    /// <summary>Cost centres (ccosto).</summary>
    public class CostCenterCRUDHelper : CRUDHelperBase<ccosto>
    {
        public CostCenterCRUDHelper(ERPContext dc) : base(dc) { }
        public Task<ccosto> Get(string codigo) => base.Get(codigo);
        public Task DeleteCostCenter(string codigo) => Delete(codigo);
    }

    /// <summary>Prices (precio), keyed by id.</summary>
    public class PriceCRUDHelper : CRUDHelperBase<precio>
    {
        public PriceCRUDHelper(ERPContext dc) : base(dc, "id") { }

        public Task<precio> Get(int id) => base.Get(id);

        public Task Delete(int id) => base.Delete(id);

        /// <summary>New price from a DTO; id is given by the database.</summary>
        public override async Task<precio> Create(object dto)
        {
            var entity = dto as precio ?? EntityMapper.CopyTo(dto, new precio(), false, "id");
            Stamp(entity, true);
            Set.Add(entity);
            await SaveIfNotBatch();
            return entity;
        }

        /// <summary>Updates the stored price; save = true saves at once (otherwise the caller saves).</summary>
        public async Task<precio> Update(precio entity, bool save)
        {
            var batch = BatchMode;
            BatchMode = !save;
            try { return await Update(entity); }
            finally { BatchMode = batch; }
        }
    }
}
