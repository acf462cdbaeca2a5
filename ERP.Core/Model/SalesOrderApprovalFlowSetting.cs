namespace ERP.Core
{
    /// <summary>
    /// Configuración del flujo de aprobación de pedidos de venta (comercial, cartera, separación de
    /// inventario). Se guarda como JSON en el parámetro del CEDI SalesOrderApprovalFlowSetting.
    /// </summary>
    public class SalesOrderApprovalFlowSetting
    {
        public bool ExecuteCommercialApproval { get; set; }
        public bool ExecutePortfolioApproval { get; set; }
        public bool ExecuteSeparationOfInventoryUnits { get; set; }
        public bool ApproveAndConfirmPhysicalSeparationWithoutRunningFlow { get; set; }
        public BusinessApprovalFlowSetting BusinessApprovalFlow { get; set; } = new BusinessApprovalFlowSetting();
        public PortfolioApprovalFlowSetting PortfolioAppovalFlow { get; set; } = new PortfolioApprovalFlowSetting();

        /// <summary>
        /// Ajustes de empresas con reglas propias, por nombre de base de datos. Las demás quedan con los
        /// valores predeterminados; la configuración guardada en los parámetros se aplica después.
        /// </summary>
        public void InitializeSettingsForSpecialCompanies(string nombreBaseDatosEmpresa)
        {
            BusinessApprovalFlow ??= new BusinessApprovalFlowSetting();
            PortfolioAppovalFlow ??= new PortfolioApprovalFlowSetting();
        }
    }

    /// <summary>Reglas de la aprobación comercial.</summary>
    public class BusinessApprovalFlowSetting
    {
        public bool RecalculateSalePriceItemIfClientHasRestrictedPriceChange { get; set; }
        public bool ReplaceDeadlineDaysOfThePaymentMethodWithZeroDays { get; set; }
        public List<string> PaymentMethodToOverrideWithZeroDaysIds { get; set; } = new List<string>();
        public bool ReplacePaymentMethodToTheOrderAccordingToTheCustomerPaymentTerm { get; set; }
        public List<PaymentMethodOverrideByPaymentTerm> PaymentMethodToOverrideWithCustomerPaymentTerm { get; set; } = new List<PaymentMethodOverrideByPaymentTerm>();
        public bool ValidateTheMinimumSaleValue { get; set; }
        public bool ValidateBusinessApprovalMessage { get; set; }
        public bool ValidateMaximumPercentageVariationOfTheTotalSale { get; set; }
        public decimal MaximumPercentageVariationOfTheTotalSale { get; set; }
    }

    /// <summary>Forma de pago que se reemplaza según la condición de pago del cliente.</summary>
    public class PaymentMethodOverrideByPaymentTerm
    {
        public string PaymentTermID { get; set; }
        /// <summary>"=" o "&lt;&gt;".</summary>
        public string ComparisonOperatorOrderPaymentMethodIs { get; set; }
        public string PaymentMethodToCompareID { get; set; }
    }

    /// <summary>Reglas de la aprobación de cartera.</summary>
    public class PortfolioApprovalFlowSetting
    {
        public bool ApproveOrderIfPortfolioBalanceIsZeroForConfiguredPaymentMethods { get; set; }
        public List<string> PaymentMethodForPortfolioBalanceZeroIds { get; set; } = new List<string>();
        public bool ValidatePortfolioQuota { get; set; }
        public decimal PercentageToleranceOverPortfolioQuota { get; set; }
        public bool ApproveOrderIfCustomerAveragePaymentIsLessThanOrEqualToSpecifiedDays { get; set; }
        public int MaximumDaysOfPaymentAccepted { get; set; }
        public bool ValidatePastDuePortfolio { get; set; }
        public int MaximumDaysPastDuePortfolio { get; set; }
    }

    /// <summary>Fechas hasta las que se compactó la contabilidad, por empresa (id empresa, fecha).</summary>
    public class InformationProcessCompactAccounting
    {
        public List<Tuple<int, DateTime>> CompactedAccountingDate { get; set; } = new List<Tuple<int, DateTime>>();
    }

    /// <summary>Promoción aplicada a un ítem (JSON en itart.promosaplicadas).</summary>
    public class PromoAplicada
    {
        public int PromoId { get; set; }
        /// <summary>Porcentaje de descuento.</summary>
        public decimal? PDtoArticulo { get; set; }
        /// <summary>Descuento aplicado.</summary>
        public decimal VrDtoArticulo { get; set; }
        /// <summary>Precio base del artículo.</summary>
        public decimal VrBaseArticulo { get; set; }
    }

    /// <summary>Valor de impuesto de una tarifa de IVA por región (JSON en tariva.datosextra).</summary>
    public class TmpImptoValorImpuestoRegion
    {
        public string DptoID { get; set; }
        public string CiudadID { get; set; }
        public decimal Valor { get; set; }
        public DateTime? FechaDesde { get; set; }
        public DateTime? FechaHasta { get; set; }
    }

    /// <summary>Configuración contable de las ventas de un programa de fidelización (JSON en un parámetro contable).</summary>
    public class SalesAccountingConfigurationByLoyaltyProgram
    {
        public int FideProgramaID { get; set; }
        public string CuentaIngresoID { get; set; }
        public string CuentaIvaID { get; set; }
        public string CuentaCostoID { get; set; }
        public string CuentaPasivoPuntosID { get; set; }
    }

    /// <summary>Valor de IVA expresado como tarifa (porcentaje).</summary>
    public class ValorAIVA
    {
        public ValorAIVA(decimal porcentaje)
        {
            Porcentaje = porcentaje;
        }

        public ValorAIVA(double porcentaje) : this((decimal)porcentaje) { }

        public decimal Porcentaje { get; }

        public decimal Factor => Porcentaje / 100m;
    }

    /// <summary>Cálculo del IVA incluido en un precio.</summary>
    public static class CalculoIVA
    {
        /// <summary>
        /// Valor del IVA contenido en un precio con IVA incluido. noiva distinto de 0: el ítem no lleva
        /// IVA. Se usa la tarifa del ítem; si es 0, la de la lista de precios.
        /// </summary>
        public static decimal calcIva(double precioConIva, int noiva, ValorAIVA ivaPrecio, ValorAIVA ivaItem)
        {
            return calcIva((decimal)precioConIva, noiva, ivaPrecio, ivaItem);
        }

        public static decimal calcIva(decimal precioConIva, int noiva, ValorAIVA ivaPrecio, ValorAIVA ivaItem)
        {
            if (noiva != 0) return 0m;
            var tarifa = ivaItem != null && ivaItem.Porcentaje != 0 ? ivaItem : ivaPrecio;
            if (tarifa == null || tarifa.Porcentaje == 0) return 0m;
            return Math.Round(precioConIva - precioConIva / (1 + tarifa.Factor), 2, MidpointRounding.AwayFromZero);
        }
    }
}

namespace ERP.Integration.Model.Approval
{
    /// <summary>Problema encontrado en un artículo durante la aprobación en el CEDI.</summary>
    public class ProblemDetail
    {
        public string ArticleID { get; set; }
        public string ArticleName { get; set; }
        public string Message { get; set; }
    }
}
