// Namespaces that parts import with "using" but from which they use no type. A namespace exists in an
// assembly only through a type, so each holds one internal marker class: the using directives resolve and
// nothing is exposed. The importing files are listed above each one.

// 016_ERPIntegration/inventdimcombinacion_synchronizer.cs, 016_ERPIntegration/pais_synchronizer.cs, 016_ERPIntegration/bodega_synchronizer.cs, 016_ERPIntegration/zona_synchronizer.cs, 016_ERPIntegration/precio_synchronizer.cs, 016_ERPIntegration/inventalmacen_synchronizer.cs, 016_ERPIntegration/tariva_synchronizer.cs, 016_ERPIntegration/ciudad_synchronizer.cs, 016_ERPIntegration/dpto_synchronizer.cs, 016_ERPIntegration/listprecio_synchronizer.cs, 016_ERPIntegration/presentacion_synchronizer.cs, 022_ERPIntegration/Vision/VisionIntegrationModel.TercerosClientes.cs
namespace ERP.Enums
{
    internal static class NamespaceMarker { }
}

// 016_ERPIntegration/gsresolucion_synchronizer.cs, 016_ERPIntegration/tarica_synchronizer.cs, 016_ERPIntegration/tarete_synchronizer.cs, 016_ERPIntegration/gstareaservicio_synchronizer.cs, 016_ERPIntegration/tarbomb_synchronizer.cs, 016_ERPIntegration/gspedidoservicio_synchronizer.cs, 016_ERPIntegration/gsrelacionobjetoservicio_synchronizer.cs, 016_ERPIntegration/gssintoma_synchronizer.cs
namespace ERP.Exceptions
{
    internal static class NamespaceMarker { }
}

// 005_ERPSales/WMS/SalesOrderPickingFactory.cs, 010_ERPEB/Controllers/EcomercioRestController.cs, 010_ERPEB/Controllers/GeneralConfigParamsController.cs, 022_ERPIntegration/Vision/VisionIntegrationModel.Articulos.cs
namespace ERP.Entities.Enums
{
    internal static class NamespaceMarker { }
}

// 013_ERPServicesBase/PedidoPellarelService.cs, 021_PritetraWelneDor/FACTURECURRENTE/RecurringTemplateManager.cs
namespace ERP.Constants.Exceptions
{
    internal static class NamespaceMarker { }
}

// 005_ERPSales/ViewModels/POS/Synchronization/SynchronizationManagerViewModel.cs
namespace ERP.Constants.Tables
{
    internal static class NamespaceMarker { }
}

// 022_ERPIntegration/CentralesDeRiesgo/DataCredito/Plano_datacredito.cs
namespace ERP.Constants.Comunes
{
    internal static class NamespaceMarker { }
}

// 022_ERPIntegration/CentralesDeRiesgo/DataCredito/Plano_datacredito.cs
namespace ERP.Constants.CentralesDeRiesgo
{
    internal static class NamespaceMarker { }
}

// 021_PritetraWelneDor/ViewModels/DepreciationProcessViewModel.cs, 021_PritetraWelneDor/GestionComprasWMS.cs
namespace ERP.Constants.ResourcesMessages
{
    internal static class NamespaceMarker { }
}

// 013_ERPServicesBase/PedidoPellarelService.cs
namespace ERP.Constants.Mensajeria
{
    internal static class NamespaceMarker { }
}

// 013_ERPServicesBase/PedidoPellarelService.cs
namespace ERP.Constants.JSONSettings
{
    internal static class NamespaceMarker { }
}

// 013_ERPServicesBase/PedidoPellarelService.cs
namespace ERP.Constants.Productos
{
    internal static class NamespaceMarker { }
}

// 021_PritetraWelneDor/DocNomina.Eliminacion.cs
namespace ERP.Constants.Payroll
{
    internal static class NamespaceMarker { }
}

// 021_PritetraWelneDor/Precios/UtilPrecios.cs
namespace ERP.Constants.Sales
{
    internal static class NamespaceMarker { }
}

// 021_PritetraWelneDor/ImpuFaventa.RemisionDespacho.cs
namespace ERP.Constants.Global
{
    internal static class NamespaceMarker { }
}

// 021_PritetraWelneDor/ImpuFaventa.RemisionDespacho.cs
namespace ERP.Constants.Employee
{
    internal static class NamespaceMarker { }
}
