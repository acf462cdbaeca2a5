// These enums are named by their callers in ERP.Constants namespaces but no part and no other helper
// holds them (they were listed among the ERP.Core types). They are kept here with the namespace the
// callers use; if ERP.Constants gets them, this file goes.
namespace ERP.Constants.CEDI
{
    /// <summary>Vista de la gestión de despacho de pedidos (bandejas del CEDI).</summary>
    public enum OrderDispatchManagementView
    {
        Separados = 0,
        Separado = 1,
        DirectosConfirmados = 2,
        FacturacionDespachoDirecto = 3,
        ReservadaSalida = 4,
        DemoraCompra = 5,
        AprobarCreditoBodega = 6,
        ConfirmacionLiquidacionSeleccion = 7,
        PesajeUnidad = 8,
        CEDI_EnPicking = 9,
        CEDI_Empacados = 10,
        CEDI_EnDespacho = 11,
        CEDI_Entregados = 12,
        CEDI_Devueltos = 13,
        CEDI_PorTraslado = 14,
        Despachado = 15,
        Facturado = 16,
    }
}

namespace ERP.Constants
{
    /// <summary>Vista (estado) de la facturación de redenciones del programa de lealtad.</summary>
    public enum BillingRedemptionLoyaltyProgramStatusView
    {
        Pendients = 0,
        InProcess = 1,
        PREFACTURADO = 2,
        PREFACT_ENVIADO = 3,
        DESAPROBADO = 4,
        FACTURACION = 5,
        FACTURADO = 6,
    }

    /// <summary>Módulo de documentos electrónicos al que pertenece una conexión.</summary>
    public enum ElectronicModule
    {
        /// <summary>Todos los módulos.</summary>
        All = 0,
        /// <summary>Facturas, notas y devoluciones de venta.</summary>
        Invoice = 1,
        ElectronicInvoice = Invoice,
        /// <summary>Documento soporte (compras).</summary>
        DebitNote = 2,
        PayrollDocument = 3,
    }

    /// <summary>Acción sobre un ítem de pedido cuando se revierte la venta.</summary>
    public enum AccionReversionVenta
    {
        [System.ComponentModel.Description("Devolver a inventario")]
        DevolverAInventario = 1,
        [System.ComponentModel.Description("Anular ítem")]
        AnularItem = 2,
    }
}
