/*
 * Defines two synchronization managers, one for the Cafe integration model and one for the
 * Dynamics AX model, both built on a shared manager base that receives the unit of work. Each
 * constructor rejects a null model and stores it in the inherited _IntegrationModel field.
 * OtherAssignations later copies that model onto each synchronizer passed to it. Both managers
 * report sync version 0, pass validation unconditionally, and register their synchronizers in a
 * fixed, hard-coded sequence.
 */
using Fennetix.Common.Synchronization;
using ERP.DAL.Repositories;
using ERP.Integration.Cafe;
using ERP.Integration.CafeSync;
using ERP.Integration.Core;

namespace ERP.Integration;

/// <summary>
/// The Cafe-side manager differs from the AX manager only in the model type it accepts and the
/// synchronizer list it builds.
/// </summary>
public class CafeSynchronizerManager : IntegrationSynchronizationManagerBase
{

    /// <summary>
    /// Throws ArgumentNullException before storing anything, so a null model cannot be stored
    /// through this constructor.
    /// </summary>
    public CafeSynchronizerManager(UnitOfWorkEF uow, CafeIntegrationModel CafeIntegrationModel) : base(uow)
    {

        if ((CafeIntegrationModel == null))
        {
            throw new ArgumentNullException(nameof(CafeIntegrationModel));
        }

        this._IntegrationModel = CafeIntegrationModel;
    }

    /// <summary>
    /// The hard cast throws InvalidCastException for any synchronizer that is not a
    /// SynchronizerEFBase, so every synchronizer registered in InitializeSynchronizers must derive
    /// from it.
    /// </summary>
    protected override void OtherAssignations(SynchronizerBase s)
    {
        ((SynchronizerEFBase)s).IntegrationModel = this.IntegrationModel;
    }

    /// <summary>
    /// Runs a thread-pool task that returns 0; no version is actually read.
    /// </summary>
    protected override Task<int> GetVersionSyncActual()
    {
        return Task.Run(() => { return 0; });
    }

    /// <summary>
    /// Always resolves to true, so no precondition can block synchronization from this manager.
    /// </summary>
    protected override async Task<bool> ValidationsBeforeSynchronizing()
    {
        return await Task.Run(() => { return true; });
    }

    /// <summary>
    /// The list is only appended to, so entries appear in exactly the order written here.
    /// </summary>
    protected override void InitializeSynchronizers()
    {
        this.Synchronizers.Add(new zona_synchronizer());
        this.Synchronizers.Add(new marca_synchronizer());
        this.Synchronizers.Add(new grupo_synchronizer());
        // The CafeSync qualifier selects that namespace's type, because both ERP.Integration.Cafe
        // and ERP.Integration.CafeSync are imported.
        this.Synchronizers.Add(new CafeSync.cuenta_synchronizer());
        this.Synchronizers.Add(new fpago_synchronizer());
        this.Synchronizers.Add(new ccosto_synchronizer());
        this.Synchronizers.Add(new listprecio_synchronizer());
        this.Synchronizers.Add(new precio_synchronizer());
        this.Synchronizers.Add(new empresa_synchronizer());
        this.Synchronizers.Add(new grupoctas_synchronizer());
        this.Synchronizers.Add(new CafeSync.tmpArticulo_synchronizer());
        this.Synchronizers.Add(new bodega_synchronizer());
        this.Synchronizers.Add(new CafeSync.tmpTercero_synchronizer());
        this.Synchronizers.Add(new documento_synchronizer());
        this.Synchronizers.Add(new pdasaldoscxc_synchronizer());
        this.Synchronizers.Add(new pdasincrosaldosart_synchronizer());
    }

}


/// <summary>
/// AX-side counterpart of the Cafe manager that takes a DynamicsAX.AXIntegrationModel instead.
/// </summary>
public class AXSynchronizerManager : IntegrationSynchronizationManagerBase
{

    /// <summary>
    /// Uses the same null guard as the Cafe constructor and stores the AX model in the same
    /// inherited field.
    /// </summary>
    public AXSynchronizerManager(UnitOfWorkEF uow, DynamicsAX.AXIntegrationModel AXintegraModel) : base(uow)
    {

        if ((AXintegraModel == null))
        {
            throw new ArgumentNullException(nameof(AXintegraModel));
        }

        this._IntegrationModel = AXintegraModel;
    }

    protected override void OtherAssignations(SynchronizerBase s)
    {
        ((SynchronizerEFBase)s).IntegrationModel = this.IntegrationModel;
    }

    protected override Task<int> GetVersionSyncActual()
    {
        return Task.Run(() => { return 0; });
    }

    protected override async Task<bool> ValidationsBeforeSynchronizing()
    {
        return await Task.Run(() => { return true; });
    }

    /// <summary>
    /// Registers the AX synchronizers in written order; two of them need CRUD helpers built from
    /// the unit of work's DC.
    /// </summary>
    protected override void InitializeSynchronizers()
    {
        this.Synchronizers.Add(new pais_synchronizer());
        this.Synchronizers.Add(new dpto_synchronizer());
        this.Synchronizers.Add(new ciudad_synchronizer());
        this.Synchronizers.Add(new tercerobase_synchronizer());
        // UOWBase is cast to UnitOfWorkEF to reach DC, and the cast throws if the base holds any
        // other unit-of-work type.
        this.Synchronizers.Add(new tercero_synchronizer(new ERP.Core.ThirdCRUDHelper(((UnitOfWorkEF)UOWBase).DC)));
        this.Synchronizers.Add(new dircontactbase_synchronizer());
        this.Synchronizers.Add(new infocontacto_synchronizer());
        this.Synchronizers.Add(new terdircontactrela_synchronizer());
        this.Synchronizers.Add(new direccionpostal_synchronizer());
        this.Synchronizers.Add(new articulobase_synchronizer());
        // Follows the same pattern as the tercero synchronizer: a ProductCRUDHelper built over the
        // same DC.
        this.Synchronizers.Add(new articulo_synchronizer(new ERP.Core.ProductCRUDHelper(((UnitOfWorkEF)UOWBase).DC)));
        this.Synchronizers.Add(new artcolor_synchronizer());
        this.Synchronizers.Add(new artamano_synchronizer());
        this.Synchronizers.Add(new artestilo_synchronizer());
        this.Synchronizers.Add(new artconfiguracion_synchronizer());
        this.Synchronizers.Add(new artgrupodimarticulo_synchronizer());
        this.Synchronizers.Add(new artgrupodimalmacenamiento_synchronizer());
        this.Synchronizers.Add(new artgrupodimseguimiento_synchronizer());
        this.Synchronizers.Add(new artgrupodimarticuloarticulo_synchronizer());
        this.Synchronizers.Add(new artgrupodimalmacenamientoarticulo_synchronizer());
        this.Synchronizers.Add(new artgrupodimseguimientoarticulo_synchronizer());
        this.Synchronizers.Add(new artgrupodimarticuloconfig_synchronizer());
        this.Synchronizers.Add(new artgrupodimalmacenamientoconfig_synchronizer());
        this.Synchronizers.Add(new artgrupodimseguimientoconfig_synchronizer());
        this.Synchronizers.Add(new artdimvariantearticulo_synchronizer());
        this.Synchronizers.Add(new inventdim_synchronizer());
        this.Synchronizers.Add(new inventdimcombinacion_synchronizer());
        this.Synchronizers.Add(new categoriagasto_synchronizer());
        this.Synchronizers.Add(new categoriaproyecto_synchronizer());
        this.Synchronizers.Add(new gsareadiagnostico_synchronizer());
        this.Synchronizers.Add(new gsareasintoma_synchronizer());
        this.Synchronizers.Add(new gscondicion_synchronizer());
        this.Synchronizers.Add(new gsdiagnostico_synchronizer());
        this.Synchronizers.Add(new gsetapareparacion_synchronizer());
        this.Synchronizers.Add(new gsgrupoobjetoservicio_synchronizer());
        this.Synchronizers.Add(new gsobjetoservicio_synchronizer());
        this.Synchronizers.Add(new gsresolucion_synchronizer());
        this.Synchronizers.Add(new gssintoma_synchronizer());
        this.Synchronizers.Add(new gstareaservicio_synchronizer());
        this.Synchronizers.Add(new gsrelacionobjetoservicio_synchronizer());
        this.Synchronizers.Add(new gspedidoservicio_synchronizer());

        
    }

}
