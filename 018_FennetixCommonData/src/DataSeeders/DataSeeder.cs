using AutoMapper;
using Fennetix.Common.Data.Core.Repositories;

namespace Fennetix.Common.Data.DataSeeders;

/// <summary>
/// Clase básica para un "DataSeeder" (Sembrador de datos en BD)
/// </summary>
public class DataSeeder
{
    /// <summary>
    /// Neither argument is checked for null.
    /// </summary>
    public DataSeeder(IUnitOfWork unitOfWork, IMapper mapper)
    {
        this.UnitOfWork = unitOfWork;
        this.Mapper = mapper;
    }

    /// <summary>
    /// UOW utilizada por este "DataSeeder"
    /// </summary>
    public IUnitOfWork UnitOfWork { get; }

    public IMapper Mapper { get; }

    /// <summary>
    /// Tipo (de la EF) de la entidad encargada en este "DataSeeder"
    /// </summary>    
    public virtual Type EntityType { get; protected set; }

    /// <summary>
    /// Carga (y almacena) con los datos de la fuente de información
    /// a importar.
    /// </summary>
    /// <returns></returns>
    public virtual async Task LoadData()
    {
        // Derived seeders must override this; the base returns a faulted task with
        // NotImplementedException.
        await Task.FromException(new NotImplementedException()).ConfigureAwait(false);
    }

    /// <summary>
    /// Entidades cargadas por este "DataSeeder"
    /// </summary>
    public virtual System.Collections.IList Entities { get; set; }

    /// <summary>
    /// Método que realiza la carga de datos necesarios en la
    /// base de datos desde los datos cargados con "LoadData()"
    /// </summary>
    /// <returns></returns>
    public virtual async Task SeedAllData()
    {
        // Derived seeders must override this as well, to write the entities loaded by LoadData.
        await Task.FromException(new NotImplementedException()).ConfigureAwait(false);
    }

}
