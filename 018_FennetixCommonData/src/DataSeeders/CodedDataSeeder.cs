using AutoMapper;
using Fennetix.Common.Data.Core.Repositories;
using System.ComponentModel;

namespace Fennetix.Common.Data.DataSeeders;

/// <summary>
/// Un DataSeeder capaz de sembrar información en una
/// base de datos a partir de una fuente de información
/// tal como una clase programada en C#.
/// </summary>
/// <typeparam name="TEntity">Tipo de la entidad a sembrar</typeparam>
public class CodedDataSeeder<TEntity> : DataSeeder where TEntity : class, new()
{
    /// <summary>
    /// entitiesSourceType must have a parameterless constructor and implement IListSource.
    /// </summary>
    public CodedDataSeeder(IUnitOfWork unitOfWork, IMapper mapper , Type entitiesSourceType) :
        base(unitOfWork, mapper)
    {
        EntityType = typeof(TEntity);
        EntitiesSourceType = entitiesSourceType;
    }

    /// <summary>
    /// Devuelve la clase fuente de los datos a sembrar en Base de datos. 
    /// Esta clase fuente ha de tener implementada la interfaz
    /// <see cref="IListSource" />
    /// </summary>
    public virtual Type EntitiesSourceType { get; }


    public override async Task LoadData()
    {
        await Task.Run(() =>
        {
            // Creating and listing the source runs on a thread-pool thread so a slow source does
            // not block the caller.
            var source = (IListSource)Activator.CreateInstance(EntitiesSourceType);
            Entities = (System.Collections.IList)source.GetList();
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// LoadData must run first; with Entities still null, Cast throws.
    /// </summary>
    public override async Task SeedAllData()
    {
        var repo = this.UnitOfWork.GetRepository<TEntity>();

        // Añadiendo las nuevas entidades
        foreach (var item in Entities.Cast<TEntity>()) 
            repo.Add(item);

        // Se abre una transacción
        var trans = UnitOfWork.BeginTransaction();

        try
        {
            // Se persisten los cambios
            await UnitOfWork.SaveAsync().ConfigureAwait(false);
            // Commit is reached only when the save succeeds; otherwise Dispose closes the
            // transaction without committing.
            trans.Commit();
        }
        finally
        { 
            trans?.Dispose();
        }
    }
}
