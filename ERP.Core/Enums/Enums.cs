namespace ERP.Core
{
    /// <summary>Forma de entrega de un pedido de venta.</summary>
    public enum DeliveryMethodSaleOrder
    {
        NoDespachado = 0,
        Domicilio = 1,
        DespachoDirecto = 2,
        /// <summary>Entrega directa del proveedor al cliente.</summary>
        DirectShipping = DespachoDirecto,
        PedidoDespachoDirecto = 3,
    }

    /// <summary>Operación en curso sobre órdenes de compra.</summary>
    public enum PurchaseOrderTypeOperation
    {
        None = 0,
        Create = 1,
        Update = 2,
        Anular = 3,
        Transformar = 4,
        ModificarKardex = 5,
        RecepcionarItemsRestantesYHabilitarParaVentas = 6,
    }

    /// <summary>Submódulo de compras desde el que se gestionan las órdenes.</summary>
    public enum PurchaseOrderSubModule
    {
        ServiciosPedidos = 0,
        PurchasesOfDirectlyDelivery = 1,
    }

    /// <summary>Vista actual de la gestión de órdenes de compra.</summary>
    public enum PurchaseOrderSubModuleView
    {
        OrdenDespachoDirectoBandejaCEDI = 0,
        ConsultaExistenciaRemision = 1,
    }

    /// <summary>Operación en curso en la facturación de redenciones del programa de lealtad.</summary>
    public enum BillRedemtionsLoyaltyTypeOperation
    {
        NONE = 0,
        PreBillRedemptions = 1,
        CheckPreInvoicesAsSent = 2,
        BillPreInvoices = 3,
        DisapprovePreInvoices = 4,
        MovePreInvoicesDissaprovedToPreInvoices = 5,
        DeletionPreInvoiceItems = 6,
    }

    /// <summary>Causal de cancelación de un pedido de redención (código corto guardado en el pedido).</summary>
    public enum CausalCancelacion : short
    {
        ESTANDAR = 1,
        GARANTIA = 2,
        SOBRECOSTO = 3,
        NEGESPECIAL = 4,
        PERDIDA = 5,
        REINTEGRO = 6,
        AJUSTE = 7,
        CONSUMOINTERNO = 8,
        OBSEQUIO = 9,
        VENTAEXTERNA = 10,
        VENTAINTERNA = 11,
    }

    /// <summary>Estados especiales de documentos de venta usados en la contabilización.</summary>
    public enum DocumentoEstado
    {
        /// <summary>Factura programada en borrador (estadofactuprog 38).</summary>
        Factrem_38 = 38,
        /// <summary>Factura de redención de puntos.</summary>
        Redepunto = 39,
    }

    /// <summary>Qué pasó con un documento móvil que trae archivo adjunto.</summary>
    public enum DocStateWithFile
    {
        WasUpdated = 1,
        WasCanceled = 2,
        WasRemoved = 3,
    }

    /// <summary>Estado adicional de un documento (documento.estadoadicional).</summary>
    public enum DocAdditionalStates
    {
        None = 0,
        WithAttachmentsNonDownloaded = 1,
    }

    /// <summary>Tipo de documento que se pide crear a partir de otro.</summary>
    public enum DocRequestType
    {
        preFacturasAnticipo = 1,
    }

    /// <summary>Relación de una instancia de artículo base con la tienda (articulobase.relacioninstanciatipo).</summary>
    public enum RelacionInstanciaTipo
    {
        art = 0,
        producto = 1,
    }

    /// <summary>Ambiente del servicio de documentos electrónicos (conexion.Ambiente).</summary>
    public enum ApplicationEnvironment : short
    {
        Production = 1,
        Test = 2,
    }

    /// <summary>Tabla de la integración a la que se refiere un webhook.</summary>
    public enum TablaIntegrarion
    {
        PedidoLinea = 1,
    }
}
